/*
 * Defines the admin model: applications (one per database identity), their versions, and the view
 * models a version offers. Each object adds itself to an EcoSpace's object list when it is
 * constructed. Applications and versions keep a string State, and their _CanTrigger methods say
 * whether a transition is allowed, while the transition methods themselves set the state without
 * checking. An application's checksum is a hash of its current version's model text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Eco.Handles;

namespace AppCompleteGeneric
{
    public enum DatabaseIdentity
    {
        MR01,
        Primapple,
        OSCARUAT
    }

    public class ACApplication
    {
        public ACApplication(EcoSpace ecoSpace) => ecoSpace.Objects.Add(this);

        public string Name { get; set; }
        public DatabaseIdentity DatabaseIdentity { get; set; }
        /// <summary>
        /// New applications start Paused, so StartApp_CanTrigger is true and PauseApp_CanTrigger is
        /// false.
        /// </summary>
        public string State { get; set; } = "Paused";
        public ACApplicationVersion CurrentVersion { get; set; }

        /// <summary>
        /// Any state other than Running, including null, allows a start.
        /// </summary>
        public bool StartApp_CanTrigger() => State != "Running";
        public void StartApp() => State = "Running";
        public bool PauseApp_CanTrigger() => State == "Running";
        public void PauseApp() => State = "Paused";

        public static ACApplication EnsureApp(EcoSpace ecoSpace, DatabaseIdentity databaseIdentity)
        {
            // Returns the first registered application with that identity, or creates and
            // registers one named after it. A second call with MR01 therefore gives back the same
            // object.
            return ecoSpace.Objects.OfType<ACApplication>().FirstOrDefault(a => a.DatabaseIdentity == databaseIdentity)
                ?? new ACApplication(ecoSpace) { Name = databaseIdentity.ToString(), DatabaseIdentity = databaseIdentity };
        }

        public string GetCurrentCheckSumstring()
        {
            // Fails if CurrentVersion or its ModlrFile is null. Equal model text always gives the
            // same uppercase hex SHA-256 string, which callers compare to spot a changed model.
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(CurrentVersion.ModlrFile)));
        }
    }

    public class ACApplicationVersion
    {
        public ACApplicationVersion(EcoSpace ecoSpace) => ecoSpace.Objects.Add(this);

        public ACApplication ACApplication { get; set; }
        public string ModlrFile { get; set; }
        public string State { get; set; }
        public List<AvailableViewModel> AvailableViewModel { get; set; } = new List<AvailableViewModel>();

        /// <summary>
        /// A new version has a null State, so it is not under way: EvolveModel and ReCreateDatabase
        /// may be triggered, and EvolveFailed may not.
        /// </summary>
        bool EvolveUnderWay => State == "Evolving" || State == "ReCreatingDatabase";

        public bool EvolveModel_CanTrigger() => !EvolveUnderWay;
        public void EvolveModel() => State = "Evolving";
        public bool ReCreateDatabase_CanTrigger() => !EvolveUnderWay;
        public void ReCreateDatabase() => State = "ReCreatingDatabase";
        public bool EvolveFailed_CanTrigger() => EvolveUnderWay;
        /// <summary>
        /// EvolveFailed leaves the under-way states, which makes evolving or recreating allowed
        /// again.
        /// </summary>
        public void EvolveFailed() => State = "EvolveFailed";
    }

    public class AvailableViewModel
    {
        public AvailableViewModel(EcoSpace ecoSpace) => ecoSpace.Objects.Add(this);

        public string Name { get; set; }
    }
}
