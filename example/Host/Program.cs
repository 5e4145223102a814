/*
 * Command-line driver that plays both the user's and the host's part against a site, through
 * SPStandInHost and the SharePoint object model. args[0] picks the command, args[1] is the site
 * URL, and any later arguments are that command's operands. create-site is handled first because
 * the site must exist before an SPSite can be opened. Every other known command opens the site by
 * URL, acts on the site or its root web, and prints one line. The process exits with 0 on success,
 * and with 2 plus the usage text on too few arguments or an unknown command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;

namespace DVK.SP2007.Example
{
    /// <summary>
    /// Does SharePoint's part for the example: creates the site, activates the project's features,
    /// adds users, files and list items as a user would, and runs the registered timer jobs.
    /// </summary>
    public static class Program
    {
        private const string Usage =
@"usage: dvk-host <command> <site url> ...
  create-site <url> <web root>               team site with Shared Documents and its users
  activate <url> <feature>                   provision the feature, then run its receiver
  deactivate <url> <feature>                 run the feature receiver's deactivation
  add-user <url> <login> [field=value ...]   a user and its profile fields
  upload <url> <folder url> <file> [field=value ...]
  set-item <url> <list url> <id|new> field=value ...
  run-jobs <url>                             run the registered timer jobs once";

        public static int Main(string[] args)
        {
            // Only the first two arguments are checked here. Each command reads its own operands
            // by index, so a missing one ends in an IndexOutOfRangeException rather than the usage
            // text.
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            string command = args[0];
            string url = args[1];
            if (command == "create-site")
            {
                // The returned SPSite is disposed at once: CreateSite has already saved the site's
                // state, and later commands open it again by URL.
                SPStandInHost.CreateSite(url, args[2]).Dispose();
                Console.WriteLine("created " + url);
                return 0;
            }
            using (SPSite site = new SPSite(url))
            {
                SPWeb web = site.RootWeb;
                switch (command)
                {
                    case "activate":
                        SPStandInHost.ActivateFeature(site, args[2]);
                        Console.WriteLine("activated " + args[2]);
                        break;
                    case "deactivate":
                        SPStandInHost.DeactivateFeature(site, args[2]);
                        Console.WriteLine("deactivated " + args[2]);
                        break;
                    case "add-user":
                        SPUser user = SPStandInHost.AddUser(site, args[2], Pairs(args.Skip(3)));
                        Console.WriteLine("user " + user.ID + " " + user.LoginName);
                        break;
                    case "upload":
                        SPFolder folder = web.GetFolder(args[2]);
                        // The target URL is the folder's server-relative URL plus the local file's
                        // name: folder /Shared Documents and C:\tmp\a.txt give /Shared
                        // Documents/a.txt. Passing true overwrites a file already there.
                        SPFile file = folder.Files.Add(folder.ServerRelativeUrl + "/" + Path.GetFileName(args[3]), File.ReadAllBytes(args[3]), true);
                        SetFields(file.Item, Pairs(args.Skip(4)));
                        Console.WriteLine("item " + file.Item.ID + " " + file.ServerRelativeUrl);
                        break;
                    case "set-item":
                        SPList list = web.GetList(args[2]);
                        // The operand new appends an item; anything else must parse as an item ID,
                        // or int.Parse throws FormatException.
                        SPListItem item = args[3] == "new" ? list.Items.Add() : list.GetItemById(int.Parse(args[3]));
                        SetFields(item, Pairs(args.Skip(4)));
                        Console.WriteLine("item " + item.ID);
                        break;
                    case "run-jobs":
                        SPStandInHost.RunJobs(site);
                        Console.WriteLine("jobs run");
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// Splits each argument at its first '=' only, so Title=a=b gives key Title with value a=b.
        /// An argument without '=' throws IndexOutOfRangeException at p[1], and a repeated name
        /// throws ArgumentException from ToDictionary.
        /// </summary>
        private static Dictionary<string, string> Pairs(IEnumerable<string> args)
        {
            return args.Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        private static void SetFields(SPListItem item, Dictionary<string, string> fields)
        {
            // With no pairs, Update is not called, so an uploaded file's item stays as Files.Add
            // left it.
            if (fields.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<string, string> field in fields)
            {
                item[field.Key] = field.Value;
            }
            item.Update();
        }
    }
}
