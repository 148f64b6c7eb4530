/*
 * Parses the XML of an .hdev file to get each procedure's name, code and parameters.
 * HdevContent.LoadFromXmlFile reads the version attributes, builds an HProcdureContent for every
 * procedure element except main, and records the file's last write time.
 * HProcdureContent.LoadFromXElement reads the body lines and the interface parameters, sorting
 * them by section and base_type, and then builds a declaration string from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.HalconTools.Models
{
    /// <summary>
    /// hdvp文件内容
    /// </summary>
    public class HdevContent
    {
        /// <summary>
        /// Set only after the whole file has parsed.
        /// </summary>
        public DateTime file_lastWriteTime { get; set; }
        public string HalconVersion { get; set; }
        public string File_version { get; set; }
        public List<HProcdureContent> ProcdureContents { get; set; } = new List<HProcdureContent>();

        public void Dispose()
        {
            ProcdureContents.ForEach(x => x.Dispose());
            ProcdureContents.Clear();
        }

        public void LoadFromXmlFile(string fileName)
        {
            try
            {
                // Earlier content is cleared so that a second load replaces it rather than adding
                // to it.
                ProcdureContents?.ForEach(x => x.Dispose());
                ProcdureContents.Clear();

                var document = XDocument.Load(fileName);
                var root = document.Root;
                this.HalconVersion = root.Attribute("halcon_version")?.Value;
                this.File_version = root.Attribute("file_version")?.Value;
                foreach (var item in root.Elements("procedure"))
                {
                    HProcdureContent procdure = new HProcdureContent();
                    procdure.LoadFromXElement(item);
                    // main is left out, so it never appears as a selectable procedure.
                    if (procdure.ProcdureName != "main")
                    {
                        this.ProcdureContents.Add(procdure);
                    }
                }

                FileInfo fif = new FileInfo(fileName);
                this.file_lastWriteTime = fif.LastWriteTime;
            }
            catch (Exception ex)
            {
                // Errors are passed on to the caller; InitHdevProgram catches them.
                throw ex;
            }
        }
    }

    /// <summary>
    /// 每个过程的描述,包含输入输出参数
    /// </summary>
    public class HProcdureContent
    {
        /// <summary>
        /// Each key is a parameter name and each value is its base_type, "iconic" for objects or
        /// "ctrl" for control.
        /// </summary>
        public Dictionary<string, string> InputObject { get; set; }
        public Dictionary<string,string> OuputObject { get; set; }

        public Dictionary<string, string> InputControl { get; set; }
        public Dictionary<string, string> OutputControl { get; set; }

        public string ProcdureName { get; set; }

        public string ProcdureCode { get; set; }

        public string ProcdureDeclaration { get; set; }

        public void Dispose()
        {
            InputObject.Clear();
            OuputObject.Clear();
            InputControl.Clear();
            OutputControl.Clear();
            InputObject = null;
            OuputObject = null;
            InputControl = null;
            OutputControl = null;
            ProcdureName = null;
            ProcdureCode = null;
        }

        /// <summary>
        /// Joins the keys of each section with ", " and separates the sections with " : ". Example:
        /// name Find, io {Image}, oo {}, ic {Thr, Min}, oc {Row} gives "Find(Image :  : Thr, Min :
        /// Row)".
        /// </summary>
        public string GetFunctionDeclaration()
        {
            string inputObject = string.Join(", ", InputObject.Select(p=>p.Key));
            // Removes one trailing comma if the joined text ends with one.
            if (inputObject.Length>0 && inputObject.EndsWith(","))
            {
                inputObject = inputObject.Substring(0, (inputObject.Length - 1));
            }
            string ouputObject  = string.Join(", ", OuputObject.Select(p => p.Key));
            if (ouputObject.Length > 0 && ouputObject.EndsWith(","))
            {
                ouputObject = ouputObject.Substring(0, (ouputObject.Length - 1));
            }

            string intputControl = string.Join(", ", InputControl.Select(p => p.Key));
            if (intputControl.Length > 0 && intputControl.EndsWith(","))
            {
                intputControl = intputControl.Substring(0, (intputControl.Length - 1));
            }
            string outputControl = string.Join(", ", OutputControl.Select(p => p.Key));
            if (outputControl.Length > 0 && outputControl.EndsWith(","))
            {
                outputControl = outputControl.Substring(0, (outputControl.Length - 1));
            }

            return ProcdureName + "(" + inputObject + " : " + ouputObject + " : " + intputControl + " : " + outputControl + ")";
        }

        public void LoadFromXElement(XElement procedure)
        {
            try
            {
                XElement xInterface = procedure?.Element("interface");
                XElement xBody = procedure?.Element("body");

                this.ProcdureName = procedure.Attribute("name")?.Value;
                // Body lines are joined with "\n"; with no body the code is an empty string.
                this.ProcdureCode = xBody != null ? string.Join("\n", xBody.Elements("l").Select(l => l.Value)) : string.Empty;

                if (xInterface != null)
                {
                    // Only iconic parameters are kept in io/oo and only ctrl in ic/oc, and a
                    // missing section gives an empty dictionary; ToDictionary throws on a repeated
                    // name or a missing name attribute.
                    this.InputObject = xInterface.Element("io")?.Elements("par").Where(p => p.Attribute("base_type")?.Value == "iconic").ToDictionary(p => p.Attribute("name")?.Value, p => p.Attribute("base_type")?.Value) ?? new Dictionary<string, string>();
                    this.OuputObject = xInterface.Element("oo")?.Elements("par").Where(p => p.Attribute("base_type")?.Value == "iconic").ToDictionary(p => p.Attribute("name")?.Value, p => p.Attribute("base_type")?.Value) ?? new Dictionary<string, string>();
                    this.InputControl = xInterface.Element("ic")?.Elements("par").Where(p => p.Attribute("base_type")?.Value == "ctrl").ToDictionary(p => p.Attribute("name")?.Value, p => p.Attribute("base_type")?.Value) ?? new Dictionary<string, string>();
                    this.OutputControl = xInterface.Element("oc")?.Elements("par").Where(p => p.Attribute("base_type")?.Value == "ctrl").ToDictionary(p => p.Attribute("name")?.Value, p => p.Attribute("base_type")?.Value) ?? new Dictionary<string, string>();
                }
                this.ProcdureDeclaration = GetFunctionDeclaration();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
