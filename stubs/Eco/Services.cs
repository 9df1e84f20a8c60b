// Stand-in for the ECO framework's services: persistence in an XML file, and the async queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Eco.Handles;

namespace Eco.Services
{
    public class PersistenceService
    {
        readonly EcoSpace ecoSpace;

        public PersistenceService(EcoSpace ecoSpace) => this.ecoSpace = ecoSpace;

        static IEnumerable<PropertyInfo> Kept(object o) => o.GetType().GetProperties().Where(p => p.CanWrite);

        public void Save()
        {
            List<object> objects = ecoSpace.Objects;
            XElement root = new XElement("Objects");
            Func<object, object> index = v => v == null || v is string || v is Enum ? v : objects.IndexOf(v);
            foreach (object o in objects)
            {
                XElement element = new XElement(o.GetType().FullName);
                foreach (PropertyInfo p in Kept(o))
                    element.SetAttributeValue(p.Name, p.GetValue(o) is IList list ? string.Join(" ", list.Cast<object>().Select(index)) : index(p.GetValue(o)));
                root.Add(element);
            }
            root.Save(ecoSpace.ServerUrl);
        }

        public void Refresh(bool discardChanges)
        {
            List<object> objects = ecoSpace.Objects;
            XElement[] saved = File.Exists(ecoSpace.ServerUrl) ? XElement.Load(ecoSpace.ServerUrl).Elements().ToArray() : new XElement[0];
            if (objects.Count > saved.Length)
                objects.RemoveRange(saved.Length, objects.Count - saved.Length);
            for (int i = objects.Count; i < saved.Length; i++)
                Activator.CreateInstance(ecoSpace.GetType().Assembly.GetType(saved[i].Name.LocalName), ecoSpace);
            for (int i = 0; i < saved.Length; i++)
            {
                foreach (PropertyInfo p in Kept(objects[i]))
                {
                    string value = (string)saved[i].Attribute(p.Name);
                    if (p.GetValue(objects[i]) is IList list)
                    {
                        list.Clear();
                        foreach (string index in value.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                            list.Add(objects[int.Parse(index)]);
                    }
                    else
                        p.SetValue(objects[i], value == null || p.PropertyType == typeof(string) ? value : p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, value) : objects[int.Parse(value)]);
                }
            }
        }
    }

    public class AsyncSupportService
    {
        public static Action<Action> Dequeuer = task => task();
        bool asyncHandling;
        public readonly List<Exception> AsyncExceptions = new List<Exception>();
        public event EventHandler AsyncQueueHasFormedEvent;
        public event EventHandler AsyncQueueDissolvedEvent;
        public event EventHandler AsyncExceptionsEvent;

        public void TurnOnAsyncHandling() => asyncHandling = true;

        public void PerformTaskAsync(Action task)
        {
            if (!asyncHandling)
            {
                task();
                return;
            }
            AsyncQueueHasFormedEvent?.Invoke(this, EventArgs.Empty);
            Dequeuer(delegate
            {
                try
                {
                    task();
                }
                catch (Exception exception)
                {
                    AsyncExceptions.Add(exception);
                    AsyncExceptionsEvent?.Invoke(this, EventArgs.Empty);
                }
                AsyncQueueDissolvedEvent?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
