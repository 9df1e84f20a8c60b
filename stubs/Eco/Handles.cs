// Stand-in for the ECO framework's EcoSpace: its objects in a list.
using System;
using System.Collections.Generic;
using Eco.Services;

namespace Eco.Handles
{
    public class EcoSpace
    {
        public readonly List<object> Objects = new List<object>();
        public readonly string ServerUrl;
        readonly string userName;
        readonly AsyncSupportService asyncSupportService = new AsyncSupportService();
        PersistenceService persistenceService;
        bool active;

        protected EcoSpace(string serverUrl, string userName, string password)
        {
            ServerUrl = serverUrl;
            this.userName = userName;
        }

        public bool Active
        {
            get { return active; }
            set
            {
                if (value && string.IsNullOrEmpty(userName))
                    throw new InvalidOperationException("The server " + ServerUrl + " refused the log on: no user name.");
                Objects.Clear();
                active = value;
                if (active)
                    GetPersistenceService().Refresh(true);
            }
        }

        public void UpdateDatabase() => GetPersistenceService().Save();

        public AsyncSupportService GetAsyncSupportService() => asyncSupportService;

        public PersistenceService GetPersistenceService() => persistenceService ??= new PersistenceService(this);
    }
}
