/*
 * Turns the sections held in memory into the text lines of the configuration file, keeping their
 * stored order. Each section gives a header line followed by one line per entry.
 */
using System.Collections.Generic;

namespace Configuration.Booster.IO
{
    internal partial class IniFile
    {
        #region 方法

        /// <summary>
        /// 把配置信息转换为字符串数组，每个元素代表一行配置文件中的配置信息。
        /// </summary>
        /// <returns>
        /// 节段按顺序输出，每个节段先输出一行 [节段名]，再为每个配置项输出一行：
        /// 名称，值不为空引用时接 =值，有描述时接 ;描述。
        /// </returns>
        private string[] FormatLines()
        {
            List<string> lines = new List<string>();

            // Sections are read by index up to SectionCount, so the output follows their stored
            // order. A section with no entries still gives its header line.
            for (int sectionIndex = 0;
                sectionIndex < SectionCount;
                sectionIndex++)
            {
                IniSection section =
                    sections[sectionIndex];

                lines.Add("[" + section.Name + "]");

                for (int entryIndex = 0;
                    entryIndex < section.Count;
                    entryIndex++)
                {
                    IniEntry entry =
                        section.EntryAt(entryIndex);

                    // A null value is written as the bare name, so ParseLines reads it back as a
                    // key without '='.
                    string line = entry.Name;

                    if (entry.Value != null)
                    {
                        line += "=" + entry.Value;
                    }

                    if (entry.Comment != null)
                    {
                        // The comment goes after the value when both are present, so name a, value
                        // 1 and comment x give a=1;x.
                        line += ";" + entry.Comment;
                    }

                    lines.Add(line);
                }
            }

            // With zero sections the result is an empty array.
            return lines.ToArray();
        }

        #endregion 方法
    }
}
