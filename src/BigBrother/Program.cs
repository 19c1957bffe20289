/*
 * Runs an endless monitoring loop: each pass reads the ARP table, reverse-resolves every address
 * to a hostname, feeds the names to a WatchList that logs joins and leaves, reads a Call of Duty
 * player count, and overwrites data.json with both results as JSON. The loop has no delay of its
 * own; its pace comes from the blocking receive inside CallOfDutyListener.Update and from the DNS
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Timers;
using Newtonsoft.Json;

namespace BigBrother {
    /// <summary>
    /// Newtonsoft.Json writes both its public fields and its property, giving the keys UsersOnline,
    /// Users and CodUsersOnline.
    /// </summary>
    class Data
    {
        public int CodUsersOnline { get; set; }
        public List<User> Users;
        public int UsersOnline;
    }

    class Program {
        private static WatchList watchList;
        private static CallOfDutyListener codListener;

        static void Main(string[] args)
        {
            watchList = new WatchList();
            watchList.OnUserJoined += OnUserJoined;
            watchList.OnUserLeft += OnUserLeft;

            codListener = new CallOfDutyListener();

            while (true)
            {
                Console.WriteLine("Updating list..");
                watchList.UpdateList(FindHostNames());
                Console.WriteLine(watchList.Count + " CHICKENPC's currently online.");

                Console.WriteLine("Getting Call of Duty server information..");
                codListener.Update();
                Console.WriteLine(codListener.AmountOfPlayers + " players currently slacking.");

                Console.WriteLine("Generating new JSON file.");
                WriteFile(JsonConvert.SerializeObject(new Data() { UsersOnline = watchList.Count, Users = watchList.Users, CodUsersOnline = codListener.AmountOfPlayers }));
            }
        }
        
        /// <summary>
        /// Addresses whose reverse lookup throws are dropped, so the list can be shorter than the
        /// ARP table; duplicate names are left for WatchList to merge.
        /// </summary>
        private static List<string> FindHostNames()
        {
            Console.WriteLine("Acquiring ip adresses..");
            List<string> hostNames = new List<string>();

            IpToMacAddress[] arpTable = Arp.GetArpTable();

            Console.WriteLine(arpTable.Length + " Ip addresses found. Acquiring hostnames..");
            foreach (IpToMacAddress entry in arpTable)
            {
                try
                {
                    IPHostEntry host = Dns.GetHostEntry(entry.IpAddress);
                    hostNames.Add(host.HostName);
                }
                catch
                {
                    // couldn't do nothing, I as well continue!
                }
            }

            Console.WriteLine("Hostnames acquired - Amount: " + hostNames.Count + ".");
            return hostNames;
        }

        private static void OnUserJoined(User user)
        {
            Console.WriteLine("User joined: " + user.Name + " with hostname: " + user.Hostname + ".");
        }

        private static void OnUserLeft(User user)
        {
            Console.WriteLine("User left: " + user.Name + " with hostname: " + user.Hostname + ".");
        }

        private static void WriteFile(string content)
        {
            // Passing false for append replaces the file on each pass; Encoding.UTF8 makes
            // StreamWriter write a byte-order mark first.
            StreamWriter sw = new StreamWriter(@"data.json", false, Encoding.UTF8);
            sw.Write(content);
            sw.Close();
        }
    }
}
