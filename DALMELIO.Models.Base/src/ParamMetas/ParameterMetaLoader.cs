/*
 * Reads section-based text: a line beginning with '[' starts a new section built by the supplied
 * factory, and each name=value line under it goes to that section's AddParam. Sections are
 * returned in file order, and lines before the first header are skipped. The Stream methods wrap
 * the input in a StreamReader, which disposes the stream when done, while the text method reads a
 * string through a StringReader.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParameterMetaLoader
    {
        public List<ParamMetaSection> LoadParamMetas(Stream file)
        {
            return Load(file, parsedLine => new ParamMetaSection(parsedLine));
        }

        /// <summary>
        /// escapeCharSensitive turns on '#' comment handling here and is passed on to each AddParam
        /// call.
        /// </summary>
        public List<ParamDefaultValueSection> LoadDefaultValues(Stream file, bool escapeCharSensitive = true)
        {
            return Load(file, parsedLine => new ParamDefaultValueSection(parsedLine), escapeCharSensitive);
        }

        public List<ParamDefaultValueSection> LoadDefaultValuesText(string text)
        {
            using (var reader = new StringReader(text))
            {
                return ReadText(reader, parsedLine => new ParamDefaultValueSection(parsedLine));
            }
        }

        private List<T> Load<T>(
            Stream inputStream,
            Func<string, T> creater,
            bool escapeCharSensitive = true) where T : ParamSection
        {
            List<T> paramSections = new List<T>();
            using (StreamReader sr = new StreamReader(inputStream))
            {
                paramSections = ReadText(sr, creater, escapeCharSensitive);
            }

            return paramSections;
        }


        private static List<T> ReadText<T>(
            TextReader sr,
            Func<string, T> creater,
            bool escapeCharSensitive = true) where T : ParamSection
        {
            T section = default(T);
            List<T> paramSections = new List<T>();
            while (true)
            {
                string line = sr.ReadLine();
                if (line == null)
                {
                    // The last open section is added only when the input ends.
                    if (section != null)
                    {
                        paramSections.Add(section);
                    }

                    break;
                }

                line = line.Trim(new[] {' ', '\t'});

                //load comment ..
                if (line.Length == 0)
                {
                    continue;
                }
                else if (escapeCharSensitive
                         && line[0] == '#')
                {
                    continue;
                }

                if (escapeCharSensitive)
                {
                    // A '#' after the first character cuts off the rest of the line, so gain = 3 #
                    // note becomes gain = 3.
                    var idxOfAbstractPos = line.IndexOf('#');
                    if (idxOfAbstractPos > 0)
                    {
                        line = line.Substring(0, idxOfAbstractPos).Trim(new[] {' ', '\t'});
                    }
                }

                if (!line.StartsWith("["))
                {
                    if (section == null)
                    {
                        continue;
                    }

                    // Only the text between the first and second '=' becomes the value. A line
                    // without '=' throws on splitStrs[1] and is skipped, and surrounding quotes
                    // are trimmed from the value.
                    var splitStrs = line.Split('=');
                    try
                    {
                        var paramName = splitStrs[0].Trim(new[] {' ', '\t'});
                        var paramValue = splitStrs[1].Trim(new[] {' ', '\t', '\"'});

                        section.AddParam(paramName, paramValue, escapeCharSensitive);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

                else
                {
                    if (section != null)
                    {
                        paramSections.Add(section);
                    }

                    // Brackets are trimmed from both ends, so [Gain] names the section Gain. A
                    // repeated header starts a second section object rather than merging into the
                    // first.
                    line = line.Trim(new[] {'[', ']'});
                    section = creater(line);
                }
            }

            return paramSections;
        }
    }
}
