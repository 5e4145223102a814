// Stand-in for the SharePoint 2007 host (not the real product): web application, its IIS zones and
// timer job definitions, stored with the site.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.SharePoint.Administration
{
    public enum SPJobLockType
    {
        None,
        ContentDatabase,
        Job,
    }

    public enum SPUrlZone
    {
        Default,
        Intranet,
        Internet,
        Custom,
        Extranet,
    }

    public class SPService
    {
    }

    public class SPServer
    {
    }

    public class SPIisSettings
    {
        internal SPIisSettings(string path)
        {
            Path = new DirectoryInfo(path);
        }

        public DirectoryInfo Path { get; private set; }
    }

    public class SPWebApplication
    {
        internal readonly SPSite Site;

        internal SPWebApplication(SPSite site)
        {
            Site = site;
        }

        public Dictionary<SPUrlZone, SPIisSettings> IisSettings
        {
            // Holds only the Default zone, pointing at the site's zone path, where SharePoint
            // lists each zone the web application is extended to.
            get { return new Dictionary<SPUrlZone, SPIisSettings> { { SPUrlZone.Default, new SPIisSettings(Site.State.ZonePath) } }; }
        }

        /// <summary>The registered jobs, each made again from its stored type, name and properties.</summary>
        public IEnumerable<SPJobDefinition> JobDefinitions
        {
            get
            {
                List<SPJobDefinition> jobs = new List<SPJobDefinition>();
                foreach (JobState state in Site.State.Jobs)
                {
                    Type type = Type.GetType(state.Type) ?? typeof(SPJobDefinition);
                    SPJobDefinition job = (SPJobDefinition)Activator.CreateInstance(type);
                    job.Name = state.Name;
                    job.Title = state.Title;
                    job.Schedule = SPSchedule.FromString(state.Schedule);
                    job.WebApplication = this;
                    foreach (KeyValuePair<string, string> property in state.Properties)
                    {
                        job.Properties[property.Key] = property.Value;
                    }
                    jobs.Add(job);
                }
                return jobs;
            }
        }
    }

    public class SPJobDefinition
    {
        public SPJobDefinition()
        {
            Properties = new Hashtable();
        }

        /// <summary>
        /// Both constructors drop server and lockType, and this one drops service as well;
        /// SharePoint keeps them as the job's Server, LockType and Service.
        /// </summary>
        public SPJobDefinition(string name, SPService service, SPServer server, SPJobLockType lockType)
            : this()
        {
            Name = name;
        }

        public SPJobDefinition(string name, SPWebApplication webApplication, SPServer server, SPJobLockType lockType)
            : this()
        {
            Name = name;
            WebApplication = webApplication;
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public SPSchedule Schedule { get; set; }
        public Hashtable Properties { get; private set; }
        internal SPWebApplication WebApplication { get; set; }

        /// <summary>Registers the job in its web application; like SharePoint, refuses a second job of the same name.</summary>
        public virtual void Update()
        {
            SiteState site = WebApplication.Site.State;
            if (site.Jobs.Any(j => j.Name == Name))
            {
                throw new SPException("A job definition named '" + Name + "' already exists in the web application.");
            }
            JobState state = new JobState
            {
                Type = GetType().FullName + ", " + GetType().Assembly.GetName().Name,
                Name = Name,
                Title = Title,
                Schedule = Schedule == null ? null : Schedule.ToString(),
            };
            foreach (DictionaryEntry property in Properties)
            {
                state.Properties[property.Key.ToString()] = property.Value == null ? null : property.Value.ToString();
            }
            site.Jobs.Add(state);
            site.Save();
        }

        public virtual void Delete()
        {
            SiteState site = WebApplication.Site.State;
            site.Jobs.RemoveAll(j => j.Name == Name);
            site.Save();
        }

        public virtual void Execute(Guid targetInstanceId)
        {
        }
    }

    /// <summary>A timer schedule in SharePoint's text form, for example "every 5 minutes between 0 and 59" or "daily at 01:00:00".</summary>
    public class SPSchedule
    {
        private static readonly Regex Form = new Regex(
            @"^\s*(every\s+\d+\s+minutes?(\s+between\s+\d+\s+and\s+\d+)?|hourly(\s+between\s+\d+\s+and\s+\d+)?|daily\s+(at|between)\s+.+|weekly\s+(at|between)\s+.+|monthly\s+(at|between)\s+.+|yearly\s+(at|between)\s+.+)\s*$",
            RegexOptions.IgnoreCase);

        private readonly string _text;

        private SPSchedule(string text)
        {
            _text = text.Trim();
        }

        /// <summary>
        /// Keeps the trimmed text after only a check against Form, where SharePoint parses it into
        /// a typed schedule such as SPMinuteSchedule or SPDailySchedule.
        /// </summary>
        public static SPSchedule FromString(string strSchedule)
        {
            if (strSchedule == null || !Form.IsMatch(strSchedule))
            {
                throw new FormatException("Invalid schedule: " + strSchedule);
            }
            return new SPSchedule(strSchedule);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
