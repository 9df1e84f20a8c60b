// Stand-in for the ECO framework's view model runtime, read from the <ViewModel> elements of .modlr resources.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Eco.Handles;
using Eco.ObjectRepresentation;

namespace Eco.ViewModel.Runtime
{
    public static class ViewModelDefinitionsInApplication
    {
        public static readonly List<XElement> Definitions = new List<XElement>();

        public static void Init(EcoSpace ecoSpace)
        {
            Assembly assembly = ecoSpace.GetType().Assembly;
            Definitions.Clear();
            foreach (string name in assembly.GetManifestResourceNames())
                if (name.EndsWith(".modlr"))
                    Definitions.AddRange(XElement.Load(assembly.GetManifestResourceStream(name)).Descendants("ViewModel"));
        }
    }

    public class ViewModel
    {
        readonly Dictionary<string, IElement> variables = new Dictionary<string, IElement>();
        public readonly List<ViewModelColumn> Columns = new List<ViewModelColumn>();
        public event EventHandler<OnViewModelActionExecuteEventArgs> OnViewModelActionExecute;

        public ViewModel(XElement definition)
        {
            foreach (XElement v in definition.Elements("Variable"))
                variables[(string)v.Attribute("Name")] = new Variable { ViewModel = this, Expression = (string)v.Attribute("Expression") };
            foreach (XElement c in definition.Elements("Column"))
                Columns.Add(new ViewModelColumn { Name = (string)c.Attribute("Name"), ViewModel = this });
        }

        public IElement GetOclVariableValueFromName(string name) => variables.GetValueOrDefault(name);

        public void ExecuteAction(ViewModelColumn column) => OnViewModelActionExecute?.Invoke(this, new OnViewModelActionExecuteEventArgs { ViewModelColumn = column });

        class Variable : IElement
        {
            public ViewModel ViewModel;
            public string Expression;
            object value;

            public object AsObject
            {
                get
                {
                    if (Expression == null)
                        return value;
                    string[] path = Expression.Split('.');
                    object result = ViewModel.GetOclVariableValueFromName(path[0]).AsObject;
                    for (int i = 1; i < path.Length && result != null; i++)
                        result = result.GetType().GetProperty(path[i]).GetValue(result);
                    return result;
                }
                set { this.value = value; }
            }
        }
    }

    public class ViewModelColumn
    {
        public string Name { get; set; }
        public ViewModel ViewModel { get; set; }
    }

    public class OnViewModelActionExecuteEventArgs : EventArgs
    {
        public ViewModelColumn ViewModelColumn { get; set; }
        public bool ContinueWithStandardImplementation { get; set; }
    }
}
