/*
 * Tracks which hosts whose names contain CHICKENPC are online, keyed by hostname. Each UpdateList
 * call builds a new dictionary from the given names, raises OnUserJoined for names absent before
 * and OnUserLeft for names now missing, then replaces the old dictionary.
 */
using System;
using System.Collections.Generic;

namespace BigBrother {
    class WatchList {
        public int Count { get { return list.Count;  } }
        public List<User> Users { get { return new List<User>(list.Values); } }
        public Action<User> OnUserJoined;
        public Action<User> OnUserLeft;
        private Dictionary<string, User> list;

        public WatchList() {
            list = new Dictionary<string, User>();
        }

        /// <summary>
        /// Example: with all names containing CHICKENPC, stored {A, B} and input [A, A, C] give {A,
        /// C}, one join for C and one leave for B; a repeated name is added once.
        /// </summary>
        public void UpdateList (List<string> hostnames) {
            Dictionary<string, User> newList = new Dictionary<string, User>();

            foreach(string hostname in hostnames) {
                if (hostname.Contains("CHICKENPC")) {
                    User user = CreateUser(hostname);

                    if (!newList.ContainsKey(hostname)) {
                        newList.Add(hostname, user);

                        if (!list.ContainsKey(hostname)) {
                            if (OnUserJoined != null)
                            {
                                OnUserJoined(user);
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, User> pair in list)
            {
                if (!newList.ContainsKey(pair.Key)) {
                    if (OnUserLeft != null) {
                        OnUserLeft(pair.Value);
                    }
                }
            }

            list = newList;
        }

        private User CreateUser(string hostname)
        {
            User newUser = new User();
            // Every update builds a new User, so entry holds the time of the latest UpdateList
            // call.
            newUser.entry = DateTime.Now;
            newUser.Hostname = hostname;
            newUser.Name = "Robin";

            return newUser;
        }
    }
}
