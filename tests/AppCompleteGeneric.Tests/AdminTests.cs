/*
 * Exercises the admin model against the file-backed EcoSpace: log-on, EnsureApp, saving and
 * refreshing, the state rules, checksum-driven update detection, and the admin view model. xUnit
 * builds a new instance for each test, so the constructor runs every time. It resolves the host
 * folder and deletes the file at the server address, so each test starts from an empty store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AppCompleteGenericCommon;
using Eco.ViewModel.Runtime;
using EcoSpaceGenericx;
using Xunit;

namespace AppCompleteGeneric.Tests
{
    public class AdminTests
    {
        public AdminTests()
        {
            Common.FindHostAdress("BrowserApps");
            File.Delete(Common.GetServerUrl());
        }

        static AppCompleteAdminEcoSpace LogOn(string user)
        {
            AppCompleteAdminEcoSpace.SetUserCredentials(user, "pwd");
            var ecoSpace = new AppCompleteAdminEcoSpace();
            ecoSpace.Active = true;
            return ecoSpace;
        }

        [Fact]
        public void LogOnEnsureAppSaveAndRefresh()
        {
            // Activation fails for an empty user name, so LogOn throws before returning.
            Assert.Throws<InvalidOperationException>(() => LogOn(""));
            var ecoSpace = LogOn("admin");
            var app = ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.MR01);
            Assert.Same(app, ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.MR01));
            ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.Primapple);
            app.CurrentVersion = new ACApplicationVersion(ecoSpace) { ACApplication = app };
            app.CurrentVersion.AvailableViewModel.Add(new AvailableViewModel(ecoSpace) { Name = "Orders" });
            app.StartApp();
            // Saves four objects: the MR01 and Primapple applications, the version, and its view
            // model.
            ecoSpace.UpdateDatabase();
            ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.OSCARUAT);
            app.PauseApp();
            // Refresh drops the OSCARUAT application added after the save and reloads the saved
            // values into the existing objects. The count therefore returns to four, and the pause
            // is undone back to Running.
            ecoSpace.GetPersistenceService().Refresh(true);
            Assert.Equal(4, ecoSpace.Objects.Count);
            Assert.Equal("Running", app.State);
            // A second log-on activates a fresh EcoSpace that reloads from the saved file. The
            // version's back reference must resolve to the same loaded application, and the view
            // model list must be rebuilt from the saved entry.
            var loaded = ACApplication.EnsureApp(LogOn("admin"), DatabaseIdentity.MR01);
            Assert.Equal("MR01", loaded.Name);
            Assert.Same(loaded, loaded.CurrentVersion.ACApplication);
            Assert.Equal("Orders", loaded.CurrentVersion.AvailableViewModel.Single().Name);
        }

        [Fact]
        public void StateRulesGuardStartPauseAndEvolve()
        {
            var ecoSpace = LogOn("admin");
            var app = ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.Primapple);
            Assert.False(app.PauseApp_CanTrigger());
            app.StartApp();
            Assert.True(app.PauseApp_CanTrigger() && !app.StartApp_CanTrigger());
            app.PauseApp();
            Assert.True(app.StartApp_CanTrigger());
            var version = new ACApplicationVersion(ecoSpace);
            Assert.False(version.EvolveFailed_CanTrigger());
            version.EvolveModel();
            Assert.False(version.EvolveModel_CanTrigger() || version.ReCreateDatabase_CanTrigger());
            // EvolveFailed is what lets ReCreateDatabase be triggered next. That call puts the
            // version under way again, so EvolveFailed becomes allowed once more.
            version.EvolveFailed();
            version.ReCreateDatabase();
            Assert.True(version.EvolveFailed_CanTrigger());
        }

        [Fact]
        public void UpdateListsTheModelsViewModels()
        {
            var ecoSpace = LogOn("admin");
            var app = ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.OSCARUAT);
            app.CurrentVersion = new ACApplicationVersion(ecoSpace);
            string path = Path.Combine(Common.DirectoryForTempAss(), "UpdateTest");
            // Removes a checksum file left by an earlier run, so the first run must report an
            // update.
            File.Delete(path);
            bool[] mustUpdate = new bool[3];
            List<string> list = null;
            foreach (int run in new[] { 0, 1, 2 })
            {
                // run / 2 gives 0, 0 and 1, so the first two runs share model text with V0 and the
                // third switches to V1, changing the checksum.
                app.CurrentVersion.ModlrFile = "<Model><ViewModel Name=\"Orders\"/><ViewModel Name=\"V" + run / 2 + "\"/></Model>";
                var modelLayer = RunningModelEcoSpaceBase.GetModelLayerForACApplicationVersion(app.CurrentVersion.ModlrFile, path);
                // Passing mustUpdate[run] by ref records each run's result in its own slot, while
                // list keeps only the last run's view models.
                RunningModelEcoSpaceBase.PrototypeRunGetNewRunningModelEcoSpace_Typed(app.GetCurrentCheckSumstring(), modelLayer, path, new StringBuilder(), ref mustUpdate[run], app.DatabaseIdentity, ref list);
            }
            // The first run finds no checksum file, the second sees the same checksum, and the
            // third sees a changed one.
            Assert.Equal(new[] { true, false, true }, mustUpdate);
            Assert.Equal(new[] { "Orders", "V1" }, list);
        }

        [Fact]
        public void AdminViewModelFollowsThePickedApp()
        {
            var ecoSpace = LogOn("admin");
            // Loads the view model definitions from the .modlr resources embedded in the
            // EcoSpace's assembly, and the test builds its view model from the first one.
            ViewModelDefinitionsInApplication.Init(ecoSpace);
            var viewModel = new ViewModel(ViewModelDefinitionsInApplication.Definitions[0]);
            Assert.Equal("A0 A1 A2 StartApp PauseApp Update EvolveModel RecreateDB GiveUpEvolve", string.Join(" ", viewModel.Columns.Select(c => c.Name)));
            var app = ACApplication.EnsureApp(ecoSpace, DatabaseIdentity.MR01);
            app.CurrentVersion = new ACApplicationVersion(ecoSpace);
            var current = viewModel.GetOclVariableValueFromName("vCurrent_ACApplicationVersion");
            // Nothing is picked yet, so the current-version variable reads null. Once vPickedApp
            // holds the application, the variable must read that application's CurrentVersion.
            Assert.Null(current.AsObject);
            viewModel.GetOclVariableValueFromName("vPickedApp").AsObject = app;
            Assert.Same(app.CurrentVersion, current.AsObject);
        }
    }
}
