using System;
using System.Windows;
using System.Diagnostics;
namespace BrowserAppAppCompleteGenericAdmin
{
    public partial class App : Application
    {
		[DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("AppCompleteGenericAdmin.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
		[DebuggerNonUserCode]
		[STAThread()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            BrowserAppAppCompleteGenericAdmin.App app = new BrowserAppAppCompleteGenericAdmin.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
