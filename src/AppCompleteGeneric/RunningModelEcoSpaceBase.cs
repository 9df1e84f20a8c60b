// Stand-in for AppComplete's model runner (compiling a model, which no package can): it reads the model as XML.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AppCompleteGeneric;

namespace EcoSpaceGenericx
{
    public static class RunningModelEcoSpaceBase
    {
        /// <summary>
        /// Parses the model text as XML, so malformed text throws here.
        /// </summary>
        public static XElement GetModelLayerForACApplicationVersion(string modlrFile, string pathForTempAss) => XElement.Parse(modlrFile);

        public static void PrototypeRunGetNewRunningModelEcoSpace_Typed(string checkSum, XElement modelLayer, string pathForTempAss, StringBuilder result, ref bool mustUpdate, DatabaseIdentity databaseIdentity, ref List<string> list)
        {
            // Collects the Name attribute of every ViewModel element at any depth, in document
            // order. An element without the attribute gives null.
            list = modelLayer.Descendants("ViewModel").Select(v => (string)v.Attribute("Name")).ToList();
            // An update is needed when no checksum file exists yet or the stored checksum differs.
            // The new checksum is then written, so a repeat call with the same checksum reports
            // false.
            mustUpdate = !File.Exists(pathForTempAss) || File.ReadAllText(pathForTempAss) != checkSum;
            File.WriteAllText(pathForTempAss, checkSum);
            result.AppendLine(databaseIdentity + ": " + list.Count + " view models, checksum " + checkSum);
        }
    }
}
