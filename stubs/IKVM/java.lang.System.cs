// Stand-in for the IKVM runtime / Java class library (IKVM.OpenJDK), which no registry here serves:
// java.lang.System. As in IKVM, system properties come from the host's appSettings keys "ikvm:<name>".
using System.Configuration;

namespace java.lang
{
	public static class System
	{
		public static string getProperty(string key, string def)
		{
			return ConfigurationManager.AppSettings["ikvm:" + key] ?? def;
		}
	}
}
