using System;
using System.IO;
using System.Threading;
using Microsoft.SharePoint;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DVK.SP2007.Tests
{
    /// <summary>
    /// Creates a site through the SharePoint stand-in's host side, in a state folder of the test
    /// run, with the setup folder of the solution.
    /// </summary>
    public static class TestSite
    {
        private static int _port = 20000 + Environment.TickCount % 10000;

        public static string RepositoryRoot
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "DVK.SP2007.slnx")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        public static string StateFolder
        {
            get { return Path.Combine(RepositoryRoot, ".state", "test-sites"); }
        }

        /// <summary>A new site with the lists feature activated; the feature named also gets activated.</summary>
        public static SPSite Create(params string[] features)
        {
            Environment.SetEnvironmentVariable("SHAREPOINT_STATEFOLDER", StateFolder);
            Environment.SetEnvironmentVariable("SHAREPOINT_SETUPPATH", Path.Combine(RepositoryRoot, "001_DVKSP2007", "12"));
            Environment.SetEnvironmentVariable("SHAREPOINT_USER", "DVK\\tester");
            string url = "http://127.0.0.1:" + Interlocked.Increment(ref _port);
            SPSite site = SPStandInHost.CreateSite(url, Path.Combine(StateFolder, "wwwroot-" + _port));
            SPStandInHost.ActivateFeature(site, "DVKSP2007Lists");
            foreach (string feature in features)
            {
                SPStandInHost.ActivateFeature(site, feature);
            }
            Environment.SetEnvironmentVariable("SHAREPOINT_SITEURL", url);
            return new SPSite(url);
        }
    }
}
