/*
 * Runs the admin page: a logon form first, then an EcoSpace with async handling that drives a
 * bound view model control. DoAfterLogOn sets the shared ecoSpace field, and every other handler
 * uses that field, so they all assume logon has succeeded. The async queue events show or hide a
 * Working indicator, and async exceptions surface in an Error panel. View model actions are routed
 * by column name to domain triggers. These act on the application held in the OCL variable
 * vPickedApp and on the version in vCurrent_ACApplicationVersion.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Eco.Handles;
using Eco.ViewModel.Runtime;
using AppCompleteGeneric;
using EcoSpaceGenericx;
using AppCompleteGenericCommon;
using Eco.Services;
using Eco.WPF;
using System.Text;
namespace BrowserAppAppCompleteGenericAdmin
{
    public partial class Page1 : Page
    {
        public Page1()
        {
            this.InitializeComponent();
			// Called with "BrowserApps" when the page is built, before Common.GetServerUrl is read
			// during logon.
			Common.FindHostAdress("BrowserApps");
        }
		/// <summary>
		/// Null until DoAfterLogOn constructs it, and set again on each logon attempt.
		/// </summary>
		AppCompleteAdminEcoSpace ecoSpace;
		void DoAfterLogOn()
		{
            try
            {
                // Credentials are set statically before the EcoSpace is constructed, so the new
                // instance is created after they are in place.
                AppCompleteAdminEcoSpace.SetUserCredentials(txtUser.Text, txtPwd.Password);
                textboxServerUrl.Text = Common.GetServerUrl();
                MainGrid.Visibility = System.Windows.Visibility.Visible;
                ecoSpace = new AppCompleteAdminEcoSpace();
                // Async handling is turned on and its three events are hooked before Active is
                // set, so queue and exception events raised from activation onward reach this
                // page.
                ecoSpace.GetAsyncSupportService().TurnOnAsyncHandling();
                ecoSpace.GetAsyncSupportService().AsyncQueueHasFormedEvent += new EventHandler(Page1_AsyncQueueHasFormedEvent);
                ecoSpace.GetAsyncSupportService().AsyncQueueDissolvedEvent += new EventHandler(Page1_AsyncQueueDissolvedEvent);
                ecoSpace.GetAsyncSupportService().AsyncExceptionsEvent += new EventHandler(Page1_AsyncExceptionsEvent);
                ecoSpace.Active = true;
                WPFDequeuer.Active = true;
                // View model definitions are initialised against this EcoSpace before the control
                // receives it and its action event is hooked.
                Eco.ViewModel.Runtime.ViewModelDefinitionsInApplication.Init(ecoSpace);
                viewModelWPFUserControl1.SetEcoSpace(ecoSpace);
                viewModelWPFUserControl1.ViewModel.OnViewModelActionExecute += new EventHandler<OnViewModelActionExecuteEventArgs>(ViewModel_OnViewModelActionExecute);
            }
            catch(Exception exception)
            {
                // On any failure, a partly started EcoSpace is deactivated, the message is shown,
                // and the page returns to the logon form.
                if (ecoSpace != null)
                    ecoSpace.Active = false;
				MessageBox.Show(exception.Message);
				MainGrid.Visibility = System.Windows.Visibility.Collapsed;
				LogonGrid.Visibility = System.Windows.Visibility.Visible;
            }
		}

        /// <summary>
        /// Shows only the most recent entry (index Count - 1) of AsyncExceptions; earlier entries
        /// stay in the list and are not displayed.
        /// </summary>
        void Page1_AsyncExceptionsEvent(object sender, EventArgs e)
        {
            Error.Visibility = Visibility.Visible;
            ErrorContent.Text = ecoSpace.GetAsyncSupportService().AsyncExceptions[ecoSpace.GetAsyncSupportService().AsyncExceptions.Count - 1].Message;
        }

        /// <summary>
        /// The Working indicator is visible from the moment the async queue forms until it
        /// dissolves.
        /// </summary>
        void Page1_AsyncQueueDissolvedEvent(object sender, EventArgs e)
        {
            Working.Visibility = Visibility.Collapsed;
        }

        void Page1_AsyncQueueHasFormedEvent(object sender, EventArgs e)
        {
            Working.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The standard implementation stays on unless a GiveUpEvolve, EvolveModel or RecreateDB
        /// trigger actually fires. A0–A2 only queue an async task, so the vPickedApp value read
        /// below may still be the earlier one during this same call.
        /// </summary>
        void ViewModel_OnViewModelActionExecute(object sender, OnViewModelActionExecuteEventArgs e)
        {
            e.ContinueWithStandardImplementation = true;
            if (e.ViewModelColumn.Name == "A0")
                EnsureAppExistingAndPicked(DatabaseIdentity.MR01);
            else if (e.ViewModelColumn.Name == "A1")
                EnsureAppExistingAndPicked(DatabaseIdentity.Primapple);
            else if (e.ViewModelColumn.Name == "A2")
                EnsureAppExistingAndPicked(DatabaseIdentity.OSCARUAT);
            // If vPickedApp is null or not an ACApplication, aCApplication stays null and StartApp
            // and PauseApp are ignored.
            Eco.ObjectRepresentation.IElement pickedAppElement = e.ViewModelColumn.ViewModel.GetOclVariableValueFromName("vPickedApp");
            ACApplication aCApplication = null;
            if (pickedAppElement != null && pickedAppElement.AsObject is ACApplication)
                aCApplication = pickedAppElement.AsObject as ACApplication;
            if (aCApplication != null)
            {
                if (e.ViewModelColumn.Name == "StartApp")
                {
                    // Each trigger is guarded by its _CanTrigger check, so an action that is not
                    // allowed in the current state does nothing.
                    if (aCApplication.StartApp_CanTrigger())
                    {
                        aCApplication.StartApp();
                    }
                }
                else if (e.ViewModelColumn.Name == "PauseApp")
                {
                    if (aCApplication.PauseApp_CanTrigger())
                    {
                        aCApplication.PauseApp();
                    }
                }
            }
            Eco.ObjectRepresentation.IElement currentVersionElement = e.ViewModelColumn.ViewModel.GetOclVariableValueFromName("vCurrent_ACApplicationVersion");
            ACApplicationVersion aCApplicationVersion = null;
            // Stays empty when there is no current version; otherwise it is the temp directory
            // plus a backslash plus the application name, e.g. "C:\tmp" and "App" give
            // "C:\tmp\App".
            string tempFile = "";
            if (currentVersionElement != null && currentVersionElement.AsObject is ACApplicationVersion)
            {
                aCApplicationVersion = currentVersionElement.AsObject as ACApplicationVersion;
                tempFile = Common.DirectoryForTempAss() + @"\" + aCApplicationVersion.ACApplication.Name;
            }
            // Runs even when aCApplication is null; the queued task then skips all its work.
            if (e.ViewModelColumn.Name == "Update")
            {
                UpdateServersSideVMs(aCApplication, tempFile);
            }
            else if (aCApplicationVersion != null && e.ViewModelColumn.Name == "GiveUpEvolve")
            {
                if (aCApplicationVersion.EvolveFailed_CanTrigger())
                {
                    e.ContinueWithStandardImplementation = false;
                    aCApplicationVersion.EvolveFailed();
                }
            }
            else if (aCApplicationVersion != null && (e.ViewModelColumn.Name == "EvolveModel" || e.ViewModelColumn.Name == "RecreateDB"))
            {
                // After either trigger, UpdateDatabase saves the change at once.
                bool recreateDb = e.ViewModelColumn.Name == "RecreateDB";
                if (recreateDb)
                {
                    if (aCApplicationVersion.ReCreateDatabase_CanTrigger())
                    {
                        e.ContinueWithStandardImplementation = false;
                        aCApplicationVersion.ReCreateDatabase();
                        ecoSpace.UpdateDatabase();
                    }
                }
                else
                {
                    if (aCApplicationVersion.EvolveModel_CanTrigger())
                    {
                        e.ContinueWithStandardImplementation = false;
                        aCApplicationVersion.EvolveModel();
                        ecoSpace.UpdateDatabase();
                    }
                }
            }
        }

        /// <summary>
        /// Queued on the async service. It builds the model layer from the current version's
        /// ModlrFile into pathForTempAss, then runs the prototype call with the app's checksum and
        /// DatabaseIdentity, which fills list by ref. The version's AvailableViewModel entries are
        /// then replaced with one entry per returned name.
        /// </summary>
        private void UpdateServersSideVMs(ACApplication aCApplication, string pathForTempAss)
        {
            ecoSpace.GetAsyncSupportService().PerformTaskAsync(delegate
            {
                // Get the compiled Application stuff.
                if (aCApplication != null && aCApplication.CurrentVersion != null)
                {
                    var modelLayer = RunningModelEcoSpaceBase.GetModelLayerForACApplicationVersion(aCApplication.CurrentVersion.ModlrFile, pathForTempAss);
                    StringBuilder result = new StringBuilder();
                    bool mustUpdate = false;
                    List<string> list = null;
                    RunningModelEcoSpaceBase.PrototypeRunGetNewRunningModelEcoSpace_Typed(aCApplication.GetCurrentCheckSumstring(), modelLayer, pathForTempAss, result, ref mustUpdate, aCApplication.DatabaseIdentity, ref list);
                    aCApplication.CurrentVersion.AvailableViewModel.Clear();
                    // The names come from list as filled by the call above; it starts null.
                    foreach (var viewName in list)
                    {
                        aCApplication.CurrentVersion.AvailableViewModel.Add(new AvailableViewModel(ecoSpace) { Name = viewName });
                    }
                }
            });
        }

        /// <summary>
        /// Queued on the async service; the application returned by EnsureApp is written to
        /// vPickedApp so later actions act on it.
        /// </summary>
        private void EnsureAppExistingAndPicked(DatabaseIdentity databaseIdentity)
        {
            ecoSpace.GetAsyncSupportService().PerformTaskAsync(delegate
            {
                ACApplication aCApplication = ACApplication.EnsureApp(ecoSpace, databaseIdentity);
                this.viewModelWPFUserControl1.ViewModel.GetOclVariableValueFromName("vPickedApp").AsObject = aCApplication;
            });
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Writes all pending changes of the EcoSpace to the database.
            ecoSpace.UpdateDatabase();
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // Reloads objects through the persistence service.
            ecoSpace.GetPersistenceService().Refresh(true);
        }

        private void LogOnButton_Click(object sender, RoutedEventArgs e)
        {
            // The main grid is shown before logon work starts; DoAfterLogOn switches back to the
            // logon grid if it fails.
            LogonGrid.Visibility = System.Windows.Visibility.Collapsed;
            MainGrid.Visibility = System.Windows.Visibility.Visible;
            DoAfterLogOn();
        }

        private void CloseErrorButton_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the panel; the AsyncExceptions list is left unchanged.
            Error.Visibility = Visibility.Collapsed;
        }
    }
}
