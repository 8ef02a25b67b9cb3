-- The OM (broking) database that keeps ODIN users' funds (UserInfo.OMConString): the same fund
-- allocation requests and procedures as the payment gateway's.
SOURCE db/pg_funds.sql
SOURCE db/pg_orders.sql
