// Stand-in for the ECO framework's WPF dequeuer and view model control (a button for each action column).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Eco.Handles;
using Eco.Services;
using Eco.ViewModel.Runtime;

namespace Eco.WPF
{
    public static class WPFDequeuer
    {
        static bool active;

        public static bool Active
        {
            get { return active; }
            set
            {
                active = value;
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                AsyncSupportService.Dequeuer = task => { if (active) dispatcher.BeginInvoke(task); else task(); };
            }
        }
    }
}

namespace Eco.ViewModel.WPF
{
    public class ViewModelWPFUserControl : UserControl
    {
        public Runtime.ViewModel ViewModel { get; private set; }

        public void SetEcoSpace(EcoSpace ecoSpace)
        {
            ViewModel = new Runtime.ViewModel(ViewModelDefinitionsInApplication.Definitions[0]);
            WrapPanel panel = new WrapPanel();
            foreach (ViewModelColumn column in ViewModel.Columns)
            {
                Button button = new Button { Content = column.Name, Margin = new Thickness(2) };
                button.Click += delegate { ViewModel.ExecuteAction(column); };
                panel.Children.Add(button);
            }
            Content = panel;
        }
    }
}
