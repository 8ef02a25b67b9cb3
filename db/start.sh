#!/usr/bin/env bash
# Starts MariaDB (stand-in for SQL Server) on 127.0.0.1:3306 when it is not running, lets root in
# over TCP with an empty password (for MySqlConnector), creates the databases that the App.configs'
# connection strings name (Database=...), and loads every db/*.sql in name order.
# Convention: db/<database>_<anything>.sql is loaded into database <database>, e.g. db/mf_*.sql
# into mf (MF_CONN_STRING), db/webadmin_*.sql into webadmin (WEBADMIN_CONN_STRING), db/pg_*.sql
# into pg (PG_CONN_STRING). Scripts must be re-runnable (DROP ... IF EXISTS, CREATE OR REPLACE).
# Also starts RabbitMQ, the transport of Mono's System.Messaging (MSMQ queues .\private$\name).
set -euo pipefail
cd "$(dirname "$0")/.."
if ! rabbitmqctl -q status &>/dev/null; then
  setsid rabbitmq-server -detached >/dev/null 2>&1 < /dev/null || true
  for i in $(seq 60); do rabbitmqctl -q status &>/dev/null && break; sleep 1; done
fi
if ! mysqladmin -uroot ping --silent &>/dev/null; then
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql >/dev/null
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  setsid mysqld_safe --user=mysql --bind-address=127.0.0.1 --port=3306 >/dev/null 2>&1 < /dev/null &
  for i in $(seq 60); do mysqladmin -uroot ping --silent &>/dev/null && break; sleep 1; done
fi
mysql -uroot -e "ALTER USER root@localhost IDENTIFIED VIA mysql_native_password USING PASSWORD('')"
for d in $(grep -ohE 'Database=\w+' tests/Enterprise.Tests/App.config example/App.config | cut -d= -f2 | sort -u); do
  mysql -uroot -e "CREATE DATABASE IF NOT EXISTS \`$d\`"
done
for f in db/*.sql; do
  [ -e "$f" ] || continue
  b=$(basename "$f")
  mysql -uroot "${b%%_*}" < "$f"
done
