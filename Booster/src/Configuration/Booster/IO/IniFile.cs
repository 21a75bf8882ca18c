/*
 * Reads, edits and writes Windows-style INI text. A file's lines are parsed into an ordered list
 * of sections, each holding an ordered list of name, value and comment entries, and FormatLines
 * turns that model back into lines for saving. Parsing walks the lines with one shared index:
 * NextSection moves to the next [header], NextEntry then takes key lines until a line starting
 * with '[' or the end, and AddSection merges a repeated header into the section already present.
 * Static helpers each load the file afresh through TryLoad, make one query or change, save through
 * TrySave when they write, and report failures through the shared LastOperationFailed and
 * LastError. A missing file loads as an empty configuration bound to its path, so a write helper
 * creates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Configuration.Booster.IO
{
    #region IniFile类

    /// <summary>
    /// IniFile 类定义了处理 Windows 的 INI 配置文件。
    /// </summary>
    internal partial class IniFile
    {
        #region 字段

        /// <summary>
        /// Sections in file order, which GetLines, SaveAs and BuildTree follow. AddSection merges a
        /// section whose trimmed name is already present instead of adding a second one, and it
        /// stores the caller's section object itself.
        /// </summary>
        private List<IniSection> sections;

        /// <summary>
        /// Path that Save writes to. It is set when the constructor reads the file or finds it
        /// missing, and by a successful SaveAs. It stays null after the default constructor or a
        /// failed read, and then Save reports an error.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Outcome of the latest constructor read, Save or SaveAs. ErrorMessage exposes
        /// errorMessage only while this is true.
        /// </summary>
        private bool hasError;

        /// <summary>
        /// Not reset when a later save succeeds, so read it only through ErrorMessage, which hides
        /// stale text.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// 最近一次静态读写操作是否失败。
        /// </summary>
        public static bool LastOperationFailed;

        /// <summary>
        /// 最近一次静态读写操作失败的原因信息。
        /// </summary>
        public static string LastError;

        #endregion 字段

        #region 构造函数

        /// <summary>
        /// 创建 IniFile 类的新实例。
        /// </summary>
        public IniFile()
        {
            // Empty configuration with no file behind it; call SaveAs once before Save can
            // succeed.
            sections = new List<IniSection>();

            fileName = null;

            hasError = false;

            errorMessage = null;
        }

        /// <summary>
        /// 根据制定的配置文件名创建 IniFile 类的新实例。
        /// </summary>
        /// <param name="fileName">配置文件的文件名。</param>
        public IniFile(
            string fileName)
        {
            string[] lines;

            // TryReadLines returns true both for a readable file and for a missing one. In the
            // missing case lines is null and ParseLines leaves an empty list, so the instance
            // starts empty but is bound to fileName, and Save will create the file.
            if (
                TryReadLines(
                fileName, out lines))
            {
                this.fileName = fileName;

                hasError = false;

                errorMessage = null;

                ParseLines(lines);

                return;
            }

            // Reached only on a real read error. TryReadLines has already set hasError and
            // errorMessage, and they stay. The empty list keeps lookups and counts working, and
            // the null fileName makes Save fail rather than overwrite the unreadable file.
            sections = new List<IniSection>();

            this.fileName = null;
        }

        #endregion 构造函数

        #region 方法

        /// <summary>
        /// 把节段添加到一个 IniFile 配置文件中。
        /// </summary>
        /// <param name="section">
        /// 被添加的节段。
        /// </param>
        public void AddSection(
            IniSection section
            )
        {
            // A null section is ignored without any error flag.
            if (section == null)
            {
                return;
            }

            #region 同名替换

            IniSection existing;

            // The section's Name is already trimmed and never null, and FindSection trims again,
            // so '[ a ]' and '[a]' meet here as the same section.
            existing =
                FindSection(
                section.Name);
            // 查找是否该节段已经存在。
            if (existing != null)
            {
                // The incoming section's entry objects themselves, not copies, move into the
                // existing section, and the incoming section object is dropped. Same-name entries
                // are replaced and re-appended: existing a{x=1, y=2} merged with a{x=3} ends as
                // a{y=2, x=3}.
                existing.Merge(section);

                return;
            }

            #endregion 同名替换

            #region 创建新的事项

            // The caller's object is stored as is, so later changes made through the caller's
            // reference show up in this file.
            sections.Add(section);

            #endregion 创建新的事项
        }

        /// <summary>
        /// 把节段添加到一个 IniFile 配置文件中。
        /// </summary>
        /// <param name="sectionName">节段的名称。</param>
        public void CreateSection(
            string sectionName
            )
        {
            // This only makes sure the section exists. If it is already there, the new empty
            // section merges in nothing. A null or blank name yields a section named "无名" through
            // the IniSection.Name setter.
            AddSection(
                 new IniSection(sectionName));
        }

        /// <summary>
        /// 把另外一个 IniFile 类型的配置文件拷贝到自身之中。
        /// </summary>
        /// <param name="other">
        /// 被拷贝的配置文件。
        /// </param>
        public void Merge(
            IniFile other
            )
        {
            // Sections and entries of other are shared by reference, not cloned, so later edits to
            // either file can show up in the other.
            for (int i = 0;
                i < other.SectionCount;
                i++)
            {
                // 直接调用 AddSection 函数，已经包括同名替换功能
                AddSection(
                    other.
                    sections[i]);
            }
        }

        #endregion 方法

        #region 属性

        /// <summary>
        /// 获取一个布尔值，表明最近一次读写配置文件时是否出错。
        /// </summary>
        public bool HasError
        {
            get
            {
                return hasError;
            }
        }

        /// <summary>
        /// 当最近一次读写配置文件出错时，返回失败的原因信息。
        /// 其他情况下，返回空引用。
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // The check hides errorMessage left over from an earlier failure once a later save
                // succeeded.
                if (hasError)
                {
                    return errorMessage;
                }

                return null;
            }
        }

        #endregion 属性

        #region 方法

        /// <summary>
        /// 返回 IniFile 类的字符串表达形式。
        /// </summary>
        /// <returns>
        /// 这个类的字符串表达形式。这返回的是一个字符串数组，每个元素代表一行配置文件中的配置信息。
        /// 可以用如下代码来产生配置文件：
        /// File.WriteAllLines(配置文件名, 返回值);
        /// </returns>
        public string[] GetLines()
        {
            // GetLines and SaveAs both go through FormatLines, so the returned lines are exactly
            // what a save would write.
            return FormatLines();
        }

        /// <summary>
        /// 返回 IniFile 类的树图形结构表达形式。
        /// </summary>
        /// <returns>
        /// 这个类的树图形结构表达形式。如果你想显示配置文件内容，
        /// 调用此函数可以很方便的获取它们。此函数永远也不会返回空引用（null）。
        /// </returns>
        public TreeNode BuildTree()
        {
            // The root is always created, so the result is never null. An empty configuration,
            // including one loaded from a missing file, gives a root with no children.
            TreeNode rootNode = new TreeNode("配置信息");

            for (int sectionIndex = 0;
                sectionIndex < SectionCount;
                sectionIndex++)
            {
                IniSection section =
                    sections[sectionIndex];

                // Section nodes carry only the name and no Tag. Entry nodes below them keep the
                // section's entry order.
                TreeNode sectionNode =
                    new TreeNode(section.Name);

                rootNode.Nodes.Add(sectionNode);

                for (int entryIndex = 0;
                    entryIndex <
                    section.Count;
                    entryIndex++)
                {
                    IniEntry entry =
                        section.EntryAt(entryIndex);

                    TreeNode entryNode =
                        new TreeNode(entry.Name);
                    // The Tag holds a clone, so editing a node's entry does not change this
                    // configuration; changes must be written back, for example with SetEntry.
                    entryNode.Tag =
                        entry.Clone();

                    sectionNode.Nodes.Add(entryNode);
                }
            }

            return rootNode;
        }

        /// <summary>
        /// 根据字符串表达形式解析 IniFile 类的实例。
        /// </summary>
        /// <param name="lines">
        /// 字符串表达形式。
        /// </param>
        public void LoadLines(
            string[] lines
            )
        {
            // ParseLines starts a new section list, so everything held before, including sections
            // added by hand, is discarded. fileName and the error state are left untouched.
            ParseLines(lines);
        }

        /// <summary>
        /// 根据字符串数组解析配置实例的信息。
        /// </summary>
        /// <param name="lines">
        /// 字符串数组。
        /// </param>
        private void ParseLines(string[] lines)
        {
            // 解析用的索引变量
            int lineIndex = 0;

            string sectionName;
            // Passed by reference to NextEntry, which assigns both before every non-null return,
            // so a key never inherits the previous key's value or comment.
            string value = null;
            string comment = null;

            // A null array, which the constructor passes for a missing file, leaves this empty
            // list as the whole configuration.
            sections = new List<IniSection>();

            // 循环解析每一行，每次解析一个节段
            if (lines != null)
            {
                // lineIndex is shared by both readers. NextSection leaves it on the line after the
                // header. NextEntry stops on a '[' line without consuming it, so the next
                // NextSection call rereads that header. NextSection returns null once the lines
                // run out, which ends the loop.
                while (!string.IsNullOrEmpty(sectionName = NextSection(lines, ref lineIndex)))
                {
                    // NextSection skips leading spaces but may return trailing ones, and the Name
                    // setter trims them, so '[ net  ]' becomes "net".
                    IniSection section = new IniSection(sectionName);

                    string keyName;
                    // 不断获取节段下的配置项，直到遇到下一个节段
                    while (!string.IsNullOrEmpty(keyName = NextEntry(lines, ref lineIndex, ref value, ref comment)))
                        section.AddValue(keyName, value, comment);

                    // A repeated header merges into the first section of that name, which keeps
                    // its position: "[a] x=1 / [b] / [a] x=2" gives a{x=2} followed by b. Repeated
                    // keys inside one header are already collapsed by AddValue, the later one
                    // winning.
                    AddSection(section);
                }
            }
        }

        /// <summary>
        /// 当配置文件解析到下一个节段时， 把解析到的字符串返回给调用者。
        /// </summary>
        /// <param name="lines">
        /// 需要转换的原始字符串数组。
        /// </param>
        /// <param name="lineIndex">
        /// 解析时的位置信息。
        /// </param>
        /// <returns>
        /// 解析得到的节段。
        /// </returns>
        private string NextSection(string[] lines,
            ref int lineIndex)
        {
            // 节段名
            string sectionName;

            // Character position in the current line. It is reset to 0 whenever lineIndex moves,
            // so every line is scanned from its start.
            int pos = 0;

            #region 解析

            while (lineIndex < lines.Length)
            {
                while (pos < lines[lineIndex].Length)
                {
                    #region 注释行跳过

                    // A ';' ends the scan of the line, so a bracket after it is ignored: "; [x]"
                    // is not a header.
                    if (lines[lineIndex][pos] == ';')
                    {
                        break;
                    }

                    #endregion 注释行跳过

                    // A '[' anywhere before a ';' is accepted, not only as the first character,
                    // and text before it is ignored: "abc [x]" yields "x". This only matters here;
                    // inside a section, NextEntry ends the section only on a line whose first
                    // non-space character is '['.
                    if (lines[lineIndex][pos] == '[')
                    {
                        pos++;

                        // 找到第一个不为空格的字符
                        while (pos < lines[lineIndex].Length
                            && char.IsWhiteSpace(lines[lineIndex][pos]))
                            pos++;

                        // 如果只有空格，那么可能是这一行的格式有问题
                        if (pos >= lines[lineIndex].Length)
                        {
                            // A '[' followed only by spaces cannot be a header, so the rest of the
                            // line is given up and the next line is tried.
                            break;
                        }

                        // 记住节段名的第一个字母的位置
                        int start = pos;

                        // 查找节段的结尾：]
                        while (pos < lines[lineIndex].Length
                            && lines[lineIndex][pos] != ']')
                            pos++;

                        // 这一行没找到结尾符号，那么可能格式存在问题
                        if (pos >= lines[lineIndex].Length)
                        {
                            // No closing ']' on this line, as in "[abc", so the line is skipped as
                            // malformed; headers never span lines.
                            break;
                        }

                        // Takes the text from the first non-space character after '[' up to the
                        // first ']'. Anything after ']' is ignored: "[ db ] x" yields "db ", which
                        // the Name setter trims.
                        sectionName = lines[lineIndex].Substring(
                            start, pos - start);

                        // Step past the header so that NextEntry starts on the following line.
                        lineIndex++;
                        pos = 0;

                        return sectionName;
                    }

                    // 没有找到，继续找下一个字符
                    pos++;
                }

                #region 空白行、注释行或者格式有问题的行跳过

                // Blank lines, comment lines, lines with no '[' and malformed headers are skipped
                // whole.
                lineIndex++;
                pos = 0;

                #endregion 空白行、注释行或者格式有问题的行跳过
            }

            #endregion 解析

            // No header remains, which ends ParseLines' outer loop.
            return null;
        }

        /// <summary>
        /// 解析节段下的配置项。
        /// </summary>
        /// <param name="lines">
        /// 原始字符串数组。
        /// </param>
        /// <param name="lineIndex">
        /// 解析时的位置信息。
        /// </param>
        /// <param name="value">
        /// 配置项。
        /// </param>
        /// <param name="comment">
        /// 配置项所对应的描述。
        /// </param>
        /// <returns>
        /// 解析得到的此节段下的一个配置项名称。
        /// </returns>
        private string NextEntry(string[] lines,
            ref int lineIndex, ref string value,
            ref string comment)
        {
            string keyName = null;

            // Reset to 0 each time lineIndex advances. Each call handles at most one key line.
            int pos = 0;

            while (lineIndex < lines.Length)
            {
                #region 跳过空白行，得到第一个字符

                // Leading whitespace is skipped first, so indented keys, headers and comment lines
                // are recognised.
                while (pos
                    < lines[lineIndex].Length
                    && char.IsWhiteSpace(lines[lineIndex][pos]))
                    pos++;

                // 空白行跳过
                if (pos
                    >= lines[lineIndex].Length)
                {
                    // Blank lines are skipped and do not end the section.
                    lineIndex++;
                    pos = 0;

                    continue;
                }

                #endregion 跳过空白行，得到第一个字符

                // 如果第一个非空字符是表示节段开始的开空心括弧，则此节段结束
                if (lines[lineIndex][pos]
                    == '[')
                {
                    // lineIndex is not advanced, so NextSection rereads this header line. The null
                    // return ends ParseLines' inner loop for the current section.
                    return null;
                }

                #region 如果是注释行则跳过这一行

                // 如果第一个非空字符是注释
                if (lines[lineIndex][pos]
                    == ';')
                {
                    // Lines whose first non-space character is ';' are skipped without being
                    // stored anywhere, so such comment lines are not part of the model.
                    lineIndex++;
                    pos = 0;

                    continue;
                }

                #endregion 如果是注释行则跳过这一行

                #region 解析配置项名称

                // 记录住配置项名称的第一个字母的位置
                int start = pos;

                // 查找字符 =
                while (pos
                    < lines[lineIndex].Length
                    && ((lines[lineIndex][pos]
                    != '=' || pos == start)
                    && lines[lineIndex][pos]
                    != ';'))
                    pos++;

                // The key is the text from the first non-space character up to the first '=' or
                // ';', trimmed. A '=' in the key's first position counts as part of the key:
                // "=a=b" gives key "=a" and value "b". The first character here is neither blank
                // nor ';', so the key is never empty and cannot end ParseLines' loop by mistake.
                keyName = lines[lineIndex].Substring(
                    start, pos - start).Trim();

                #endregion 解析配置项名称

                #region 根据找到的字符，确定后续非空字符

                #region 没有找到这行的剩余，那么配置项没有值和描述说明

                if (pos
                    >= lines[lineIndex].Length
                    || lines[lineIndex][pos]
                    == ';')
                {
                    // With no '=' before the end or a ';', the key has no value, which is kept as
                    // null. This differs from "key=", which gives an empty string: "flag;note"
                    // gives key "flag", value null and comment "note".
                    value = null;
                }

                #endregion 没有找到这行的剩余，那么配置项没有值和描述说明

                #region 找到了字符 =

                else if (lines[lineIndex][pos]
                    == '=')
                {
                    // 记住配置项值的第一个字母的位置
                    start = pos + 1;

                    // Step over '='. The value starts right after it, and surrounding spaces are
                    // trimmed below.
                    pos++;

                    // 如果这行到了结尾还没找到任何其他信息
                    if (pos
                        >= lines[lineIndex].Length)
                    {
                        // "key=" with nothing after it gives an empty value and no comment, and
                        // the line is consumed here.
                        value = "";
                        comment = null;

                        lineIndex++;

                        return keyName;
                    }

                    #region 解析配置项值

                    // 直到遇到分号或者这行的结尾
                    while (pos
                        < lines[lineIndex].Length
                        && lines[lineIndex][pos]
                        != ';')
                        pos++;

                    // The value runs up to the first ';', so it cannot contain a ';': "url=a;b"
                    // gives value "a" and comment "b".
                    value = lines[lineIndex].Substring(
                        start,
                        pos - start).Trim();

                    #endregion 解析配置项值
                }

                #endregion 找到了字符 =

                #region 确定配置项描述说明的第一个字母

                // 如果这一行的最后一个字符也是被解析过的结尾符号
                if (pos
                    >= lines[lineIndex].Length - 1)
                {
                    // pos is at the line end or at a ';' that is the last character, so no comment
                    // text exists: for "x=1;", pos 3 is not below length 4 minus 1. Otherwise
                    // everything after the first ';' is trimmed into comment, so "x=1 ; a;b" gives
                    // "a;b", and spaces alone give an empty string.
                    comment = null;
                    lineIndex++;

                    return keyName;
                }

                // 配置项描述说明的第一个字母
                comment = lines[lineIndex].Substring(
                    pos + 1,
                    lines[lineIndex].Length - pos - 1)
                    .Trim();
                // Each entry occupies exactly one line, which is consumed before returning.
                lineIndex++;

                #endregion 确定配置项描述说明的第一个字母

                #endregion 根据找到的字符，确定后续非空字符

                return keyName;
            }

            // The lines ran out inside a section, which ends both of ParseLines' loops.
            return null;
        }

        #endregion 方法

        #region 内部属性和字段

        /// <summary>
        /// 获取节段的数量。
        /// </summary>
        public int SectionCount
        {
            get
            {
                // Guards against a null list so callers such as Merge and IndexOfSection can rely
                // on a count.
                if (sections == null)
                {
                    return 0;
                }

                return sections.Count;
            }
        }

        /// <summary>
        /// 获取指定的节段下的配置项的数量。
        /// </summary>
        /// <param name="sectionName">
        /// 节段的名称。
        /// </param>
        /// <returns>
        /// 指定节段下的配置项的数量。
        /// 如果指定的节段不存在，则返回 0。
        /// </returns>
        public int GetKeyCount(string sectionName)
        {
            IniSection section =
                FindSection(sectionName);
            // 节段不存在。
            if (section == null)
            {
                // A missing section and an empty one both give 0; use FindSection to tell them
                // apart.
                return 0;
            }

            return section.Count;
        }

        /// <summary>
        /// 获取整个配置文件中配置项的数量。
        /// </summary>
        /// <returns>
        /// 整个配置文件中配置项的数量。
        /// </returns>
        public int TotalKeyCount()
        {
            // 配置项的数量
            int total = 0;

            // Sum of the entry counts over all sections. Entries are unique by name within a
            // section, but the same name may appear in several sections.
            for (int i = 0;
                i < sections.Count;
                i++)
            {
                total +=
                    sections[i].
                    Count;
            }

            return total;
        }

        /// <summary>
        /// 返回指定名称的节段。
        /// </summary>
        /// <param name="sectionName">
        /// 需要查找的节段的名称。
        /// </param>
        /// <returns>
        /// 指定名称的节段。
        /// </returns>
        public IniSection FindSection(
            string sectionName
            )
        {
            int index =
                IndexOfSection(sectionName);

            // 查找失败
            if (index < 0)
            {
                // Missing or null names give null rather than throwing.
                return null;
            }

            return sections[index];
        }

        /// <summary>
        /// 返回指定节段名称的节段所在的位置。
        /// </summary>
        /// <param name="sectionName">
        /// 需要查找的节段名称。
        /// </param>
        /// <returns>
        /// 如果查找成功，返回一个非负整数，这个整数就是节段在节段列表中的位置。使用这个位置可以直接
        /// 作为列表的索引来查找节段对象。
        /// 如果找不到指定名称的节段，则返回负数。
        /// </returns>
        public int IndexOfSection(
            string sectionName
            )
        {
            // 要查找的节段名称为空对象
            if (sectionName == null)
            {
                // A null name is treated as not found, so FindSection, GetValue and the Remove
                // methods quietly do nothing for it.
                return -1;
            }

            // 没有节段
            if (SectionCount < 1)
            {
                return -1;
            }

            // 剔除首尾的空字符
            sectionName = sectionName.Trim();

            for (int i = 0;
                i < sections.Count;
                i++)
            {
                IniSection section =
                    sections[i];

                // Compared with string ==, which is ordinal and case-sensitive, after trimming the
                // request: " net " finds "net", but "Net" does not. The search is linear in the
                // section count.
                if (section.Name == sectionName)
                {
                    // 查找成功
                    return i;
                }
            }

            // 遍历所有的节段，没有找到匹配的
            return -1;
        }

        /// <summary>
        /// 返回指定的节段下指定名称的配置项。
        /// </summary>
        /// <param name="sectionName">
        /// 节段名称。
        /// </param>
        /// <param name="keyName">
        /// 指定名称的配置项。
        /// </param>
        /// <returns>
        /// 指定的节段下指定名称的配置项。
        /// </returns>
        public IniEntry FindEntry(
            string sectionName, string keyName
            )
        {
            IniSection section =
                FindSection(sectionName);

            // 找不到节段
            if (section == null)
            {
                // Either a missing section or a missing key gives null. Key lookup trims the name
                // the same way section lookup does.
                return null;
            }

            return section.FindEntry(keyName);
        }

        /// <summary>
        /// 返回指定的节段下指定名称的配置项的值。
        /// </summary>
        /// <param name="sectionName">
        /// 指定的节段名称。
        /// </param>
        /// <param name="keyName">
        /// 指定的配置项名称。
        /// </param>
        /// <param name="defaultValue">
        /// 如果配置项没有找到，则返回这个字符串。
        /// </param>
        /// <returns>
        /// 指定的节段下指定名称的配置项的值。
        /// </returns>
        public string GetValue(
            string sectionName, string keyName,
            string defaultValue)
        {
            IniEntry entry =
                FindEntry(sectionName, keyName);
            if (entry == null)
            {
                // The default is used only when the section or key is missing. A key written
                // without '=' exists with a null Value, so it returns null, not the default.
                return defaultValue;
            }

            // Value was trimmed when parsed, or when set through the Value property.
            return entry.Value;
        }

        /// <summary>
        /// 返回指定的节段下指定名称的配置项的值，找不到时返回空引用。
        /// </summary>
        /// <param name="sectionName">
        /// 指定的节段名称。
        /// </param>
        /// <param name="keyName">指定的配置项名称。</param>
        /// <returns></returns>
        public string GetString(
            string sectionName, string keyName)
        {
            // Missing key and key without a value both give null here, so the two cases cannot be
            // told apart.
            return GetValue(sectionName,
                keyName, null);
        }

        /// <summary>
        /// 返回指定的节段下指定名称的整型值。
        /// </summary>
        /// <param name="sectionName">指定的节段名称。</param>
        /// <param name="keyName">指定的配置项名称。</param>
        /// <param name="defaultValue">如果不能获得目标值则返回这个值。</param>
        /// <returns></returns>
        public int GetInt(
            string sectionName, string keyName, int defaultValue)
        {
            IniEntry entry =
                FindEntry(sectionName, keyName);

            if (entry == null)
            {
                return defaultValue;
            }

            int result;
            // int.TryParse uses integer style and the current culture: surrounding spaces and a
            // sign are accepted, but "1.0", "0x10", a null value or an out-of-range number such as
            // "99999999999" fall back to the default.
            if (!int.TryParse(entry.Value, out result))
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// 返回指定的节段下指定名称的浮点值。
        /// </summary>
        /// <param name="sectionName">指定的节段名称。</param>
        /// <param name="keyName">指定的配置项名称。</param>
        /// <param name="defaultValue">如果不能获得目标值则返回这个值。</param>
        /// <returns></returns>
        public double GetDouble(
            string sectionName, string keyName, double defaultValue)
        {
            IniEntry entry =
                FindEntry(sectionName, keyName);

            if (entry == null)
            {
                return defaultValue;
            }

            double result;
            // double.TryParse follows the current culture's decimal and group separators, so the
            // same text such as "1.5" can give different results on machines with different
            // regional settings. A null value gives the default.
            if (!double.TryParse(entry.Value, out result))
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// 返回指定的节段下指定名称的逻辑值。
        /// </summary>
        /// <param name="sectionName">指定的节段名称。</param>
        /// <param name="keyName">指定的配置项名称。</param>
        /// <param name="defaultValue">如果不能获得目标值则返回这个值。</param>
        /// <returns></returns>
        public bool GetBool(
            string sectionName, string keyName, bool defaultValue)
        {
            IniEntry entry =
                FindEntry(sectionName, keyName);

            if (entry == null)
            {
                return defaultValue;
            }

            bool result;
            // bool.TryParse accepts only "true" or "false", case-insensitively and with
            // surrounding spaces; "1" or "yes" give the default.
            if (!bool.TryParse(entry.Value, out result))
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// 在指定的节段中加入指定名称的配置项。如果配置项已经存在，则会替换。
        /// </summary>
        /// <param name="sectionName">
        /// 指定的节段名称。
        /// </param>
        /// <param name="keyName">
        /// 指定的配置项名称。
        /// </param>
        /// <param name="value">指定的配置项的值。</param>
        /// <param name="comment">指定的配置项的描述。</param>
        public void SetEntry(
            string sectionName, string keyName,
            string value, string comment)
        {
            #region 如果节段不存在，则创建这个节段

            // Makes sure the section exists. When it is already present, merging the new empty
            // section changes nothing.
            CreateSection(sectionName);

            #endregion 如果节段不存在，则创建这个节段

            #region 在指定的节段下添加配置项

            IniSection section =
                FindSection(sectionName);

            // A new key is appended at the end of the section, with its value and comment stored
            // as given and only the name trimmed. An existing key keeps its position and is
            // updated through the Value and Comment setters, which trim and turn a blank comment
            // into null.
            IniEntry entry =
                section.FindEntry(keyName);

            if (entry == null)
            {
                section.AddValue(keyName,
                    value, comment);
            }
            else
            {
                entry.Value = value;
                entry.Comment = comment;
            }

            #endregion 在指定的节段下添加配置项
        }

        /// <summary>
        /// 设置指定的节段下指定的配置项的值。
        /// </summary>
        /// <param name="sectionName">
        /// 指定的节段名称。
        /// </param>
        /// <param name="keyName">
        /// 指定的配置项名称。
        /// </param>
        /// <param name="value">指定的配置项的值。</param>
        public void SetValue(
            string sectionName, string keyName, string value)
        {
            #region 如果节段不存在，则创建这个节段

            CreateSection(sectionName);

            #endregion 如果节段不存在，则创建这个节段

            #region 在指定的节段下添加配置项

            IniSection section =
                FindSection(sectionName);

            IniEntry entry =
                section.FindEntry(keyName);

            if (entry == null)
            {
                section.AddValue(keyName,
                    value, null);
            }
            else
            {
                // Only the value changes; an existing comment is kept. A new key gets no comment.
                entry.Value = value;
            }

            #endregion 在指定的节段下添加配置项
        }

        /// <summary>
        /// 返回指定节段下的所有配置项的名称。
        /// </summary>
        /// <param name="sectionName">
        /// 节段名称。
        /// </param>
        /// <returns>
        /// 指定节段下的所有配置项的名称。
        /// </returns>
        public string[] GetKeyNames(string sectionName)
        {
            IniSection section =
                FindSection(sectionName);

            // 节段不存在
            if (section == null)
            {
                // null means the section is missing; an empty array means it exists but has no
                // keys.
                return null;
            }

            string[] keyNames =
                new string[section.Count];

            for (int i = 0;
                i < section.Count;
                i++)
            {
                // Names come in section order, which is the order they will be saved in.
                keyNames[i] =
                    section.EntryAt(i).
                    Name;
            }

            return keyNames;
        }

        /// <summary>
        /// 从指定的节段中删除指定名称的配置项。
        /// </summary>
        /// <param name="sectionName">
        /// 指定的节段名称。
        /// </param>
        /// <param name="keyName">
        /// 指定的配置项名称。
        /// </param>
        public void RemoveKey(
            string sectionName, string keyName)
        {
            IniSection section =
                FindSection(sectionName);

            // 节段不存在
            if (section == null)
            {
                // A missing section or key is ignored, with no result to show whether anything was
                // removed.
                return;
            }

            section.RemoveKey(
                keyName);
        }

        /// <summary>
        /// 删除指定的节段。
        /// </summary>
        /// <param name="sectionName">节段的名称。</param>
        public void RemoveSection(
            string sectionName)
        {
            IniSection section =
                FindSection(sectionName);

            // 节段不存在
            if (section == null)
            {
                return;
            }

            // Clear empties the section object itself, so anyone else holding this object, for
            // example a file it was merged from, sees it emptied too.
            section.Clear();
            sections.Remove(section);
        }

        /// <summary> 删除一个节段下的全部配置项。 </summary>
        /// <param name="sectionName">节段的名称。</param>
        public void ClearSection(
            string sectionName)
        {
            IniSection section =
                FindSection(sectionName);

            // 节段不存在
            if (section == null)
            {
                return;
            }

            // The header stays and only its entries go, so a save still writes the empty section.
            section.Clear();
        }

        /// <summary>
        /// 重命名指定的节段。
        /// </summary>
        /// <param name="oldName">原节段名称。</param>
        /// <param name="newName">新节段名称。</param>
        /// <returns>
        /// 成功返回真；如果原节段不存在或者新名称已被占用，返回假。
        /// </returns>
        public bool RenameSection(
            string oldName, string newName)
        {
            IniSection section =
                FindSection(oldName);

            // 节段不存在
            if (section == null)
            {
                return false;
            }

            // 新名称已经存在
            if (FindSection(newName) != null)
            {
                // Also refuses a rename to the same name, because FindSection(newName) then finds
                // the section itself: RenameSection("a", "a") returns false.
                return false;
            }

            // The Name setter trims newName, so the stored name matches later lookups.
            section.Name = newName;

            return true;
        }

        #endregion 内部属性和字段

        #region 内部函数

        private bool TryReadLines(string path,
            out string[] lines)
        {
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (FileNotFoundException)
            {
                // Only FileNotFoundException counts as "empty configuration". A missing directory
                // raises DirectoryNotFoundException, which falls to the general catch and is
                // reported as a read error.
                lines = null;
                hasError = false;

                return true;
            }
            catch
            {
                // Any other failure, such as a null or invalid path, access denied or an I/O
                // error, is recorded with the path in the message, and the caller then leaves
                // fileName null.
                hasError = true;
                errorMessage = "读文件时出错：" + path;
                lines = null;

                return false;
            }

            hasError = false;

            return true;
        }

        /// <summary>
        /// 将配置信息保存回原配置文件。
        /// </summary>
        /// <returns>保存成功返回真，否则返回假。</returns>
        public bool Save()
        {
            // Set only by a successful read, a missing-file load or SaveAs, so a configuration
            // built from scratch must be saved with SaveAs first.
            if (fileName == null)
            {
                hasError = true;
                errorMessage = "没有指定文件名";

                return false;
            }

            return SaveAs(fileName);
        }

        /// <summary>
        /// 将配置信息保存为指定的文件。
        /// </summary>
        /// <param name="path">配置文件的名称。</param>
        /// <returns>保存成功返回真，否则返回假。</returns>
        public bool SaveAs(string path)
        {
            // Formatted before the file is opened, so formatting always runs over the whole
            // current model even when the write then fails.
            string[] lines = FormatLines();

            try
            {
                // File.WriteAllLines creates the file or replaces its whole contents, writing
                // UTF-8 by default.
                File.WriteAllLines(path, lines);
            }
            catch
            {
                hasError = true;
                errorMessage = "写文件时出错：" + path;

                return false;
            }

            // Success clears the flag, which also hides any older errorMessage through
            // ErrorMessage.
            hasError = false;

            // Later calls to Save go to this new path.
            fileName = path;

            return true;
        }

        #endregion 内部函数

        #region 静态配置文件操作函数

        /// <summary>
        /// 读配置文件的字符串表达形式。
        /// </summary>
        /// <param name="path">配置文件名。</param>
        /// <returns>配置文件的字符串表达形式。</returns>
        public static string[] ReadLines(string path)
        {
            IniFile iniFile;

            // On a read failure this returns null and sets LastOperationFailed and LastError; a
            // missing file formats as an empty configuration.
            if (!TryLoad(
                path, out iniFile))
            {
                return null;
            }

            return iniFile.GetLines();
        }

        /// <summary>
        /// 读配置文件中的树结构配置树。
        /// </summary>
        /// <param name="path">配置文件名。</param>
        /// <returns>配置文件中的树结构配置树。</returns>
        public static TreeNode ReadTree(
            string path)
        {
            IniFile iniFile;

            // null signals a read error; a missing file gives a root node with no children.
            if (!TryLoad(
                path, out iniFile))
            {
                return null;
            }

            return iniFile.BuildTree();
        }

        /// <summary>
        /// 把字符串表达形式的配置信息写入配置文件中。
        /// </summary>
        /// <param name="path">配置文件名。</param>
        /// <param name="lines">字符串表达形式的配置信息。</param>
        /// <returns>成功返回真，否则返回假。</returns>
        public static bool WriteLines(
            string path, string[] lines)
        {
            IniFile iniFile;

            if (!TryLoad(path, out iniFile))
            {
                return false;
            }

            // The loaded content is discarded and replaced by the parsed lines, so the file ends
            // up holding exactly the given lines after parsing and reformatting. Loading first
            // only checks that the file can be read and binds the path; null lines save an empty
            // configuration.
            iniFile.LoadLines(lines);

            return TrySave(path, iniFile);
        }

        /// <summary>
        /// 读指定配置文件、指定的节段下指定名称的配置项值。
        /// </summary>
        /// <param name="path">配置文件名。</param>
        /// <param name="sectionName">指定的节段名称。</param>
        /// <param name="keyName">指定的配置项名称。</param>
        /// <param name="defaultValue">
        /// 如果失败，则返回此值。
        /// </param>
        /// <returns>指定的节段下指定名称的配置项值。</returns>
        public static string ReadValue(
            string path, string sectionName,
             string keyName, string defaultValue)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                // A read error gives the default with LastOperationFailed set. A missing file also
                // gives the default, but without the flag.
                return defaultValue;
            }

            return iniFile.GetValue(
                sectionName, keyName, defaultValue);
        }

        /// <summary>
        /// Passes null as the default, so a missing key and a key without a value both give null.
        /// </summary>
        public static string ReadValue(
            string path, string sectionName,
             string keyName)
        {
            return ReadValue(
                path, sectionName, keyName, null);
        }

        /// <summary>
        /// Same load-then-read pattern as ReadValue, with GetInt's parsing rules and defaults.
        /// </summary>
        public static int ReadInt(
            string path, string sectionName,
             string keyName, int defaultValue)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return defaultValue;
            }

            return iniFile.GetInt(
                sectionName, keyName, defaultValue);
        }

        /// <summary>
        /// Parsing depends on the current culture, as in GetDouble.
        /// </summary>
        public static double ReadDouble(
            string path, string sectionName,
             string keyName, double defaultValue)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return defaultValue;
            }

            return iniFile.GetDouble(
                sectionName, keyName, defaultValue);
        }

        /// <summary>
        /// Only "true" or "false" text gives a parsed result; anything else gives defaultValue.
        /// </summary>
        public static bool ReadBool(
            string path, string sectionName,
             string keyName, bool defaultValue)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return defaultValue;
            }

            return iniFile.GetBool(
                sectionName, keyName, defaultValue);
        }

        /// <summary>
        /// null here means either a read error or a missing section; check LastOperationFailed to
        /// tell which.
        /// </summary>
        public static string[] ReadKeys(
            string path,
            string sectionName)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return null;
            }

            return iniFile.GetKeyNames(sectionName);
        }

        /// <summary>
        /// Each call loads, changes and rewrites the whole file from the parsed model, in which
        /// blank lines and own-line ';' comments are not kept. A missing file is created with just
        /// this section and key.
        /// </summary>
        public static bool WriteEntry(
            string path, string sectionName,
            string keyName,
            string value,
            string comment)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return false;
            }

            iniFile.SetEntry(
                sectionName,
                keyName,
                value,
                comment);

            return TrySave(path, iniFile);
        }

        /// <summary>
        /// Writes with no comment. An existing comment is replaced, because SetEntry always sets
        /// Comment.
        /// </summary>
        public static bool WriteValue(
            string path, string sectionName,
            string keyName,
            string value)
        {
            return WriteEntry(
                path, sectionName, keyName,
                value, null);
        }

        /// <summary>
        /// Writes the key with a null value, the same state a key line without '=' parses to.
        /// </summary>
        public static bool WriteValue(
            string path,
            string sectionName,
            string keyName)
        {
            return WriteEntry(
                path, sectionName, keyName,
                null, null);
        }

        /// <summary>
        /// The file is saved even when nothing was removed, so a missing file gets created as an
        /// empty configuration.
        /// </summary>
        public static bool DeleteKey(
            string path, string sectionName,
            string keyName)
        {
            IniFile iniFile;

            if (!TryLoad(path, out iniFile))
            {
                return false;
            }

            iniFile.RemoveKey(sectionName, keyName);

            return TrySave(path, iniFile);
        }

        /// <summary>
        /// Like DeleteKey, this saves whether or not the section existed.
        /// </summary>
        public static bool DeleteSection(
            string path,
            string sectionName)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return false;
            }

            iniFile.RemoveSection(sectionName);

            return TrySave(path, iniFile);
        }

        /// <summary>
        /// The header is kept and written back with no entries.
        /// </summary>
        public static bool ClearSectionIn(
            string path,
            string sectionName)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return false;
            }

            iniFile.ClearSection(sectionName);

            return TrySave(
                path, iniFile);
        }

        /// <summary>
        /// The result reflects only loading and saving; RenameSection's own false, for a missing or
        /// taken name, is not passed on.
        /// </summary>
        public static bool RenameSectionIn(
            string path, string oldName,
             string newName)
        {
            IniFile iniFile;

            if (!TryLoad(
                path, out iniFile))
            {
                return false;
            }

            iniFile.RenameSection(
                oldName, newName);

            return TrySave(path, iniFile);
        }

        /// <summary>
        /// 内部使用的一些读写统一函数
        /// </summary>
        /// <param name="path"></param>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        private static bool TryLoad(
            string path,
            out IniFile iniFile)
        {
            // Each static helper starts by clearing the flag. LastError keeps its older text, so
            // read it only while LastOperationFailed is true.
            LastOperationFailed = false;

            // The file is read and parsed again on every static call; nothing is cached between
            // calls.
            iniFile = new IniFile(
                path);

            if (iniFile.HasError)
            {
                LastOperationFailed = true;
                LastError = iniFile.ErrorMessage;

                return false;
            }

            return true;
        }

        /// <summary>
        /// 内部使用的一些读写统一函数
        /// </summary>
        /// <param name="path"></param>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        private static bool TrySave(
            string path,
            IniFile iniFile)
        {
            // Save writes to the instance's fileName, which the constructor set to the path that
            // was loaded.
            iniFile.Save();

            // Save reports only through HasError. LastOperationFailed was already cleared by
            // TryLoad within the same helper call.
            if (iniFile.HasError)
            {
                LastOperationFailed = true;
                LastError = iniFile.ErrorMessage;

                return false;
            }

            return true;
        }

        #endregion 静态配置文件操作函数

        #region 配置项类

        /// <summary>
        /// 配置文件中的一个配置项，包括名称、值和描述。
        /// </summary>
        public class IniEntry
        {
            /// <summary>
            /// These fields are internal and bypass the trimming and defaults that the Name, Value
            /// and Comment setters apply.
            /// </summary>
            internal string KeyName;

            internal string KeyValue;

            internal string KeyComment;

            /// <summary>
            /// 根据名称、值和描述创建配置项。
            /// </summary>
            public IniEntry(string name, string value, string comment)
            {
                // Only the name goes through its setter. The value and comment are stored as
                // given, so an empty comment stays empty here, whereas the Comment setter would
                // turn it into null.
                Name = name;
                KeyValue = value;
                KeyComment = comment;
            }

            /// <summary>
            /// 根据另一个配置项创建配置项的副本。
            /// </summary>
            public IniEntry(IniEntry entry)
            {
                // Copies the three strings. Since strings are immutable, the copy is independent
                // of the source.
                Name = entry.Name;
                KeyValue = entry.KeyValue;
                KeyComment = entry.KeyComment;
            }

            /// <summary>
            /// 配置项的名称。名称为空时使用“无名”。
            /// </summary>
            public string Name
            {
                get
                {
                    return KeyName;
                }
                set
                {
                    KeyName = value;

                    // The name is trimmed, and a null or blank name becomes "无名", so Name is never
                    // null or empty. Two nameless entries in one section therefore share a name,
                    // and the second replaces the first in AddEntry.
                    if (KeyName != null)
                    {
                        KeyName = KeyName.Trim();
                    }

                    if (string.IsNullOrEmpty(KeyName))
                    {
                        KeyName = "无名";
                    }
                }
            }

            /// <summary>
            /// 配置项的值。
            /// </summary>
            public string Value
            {
                get
                {
                    return KeyValue;
                }
                set
                {
                    // Trims but keeps null and the empty string distinct, matching how the parser
                    // tells "key" from "key=".
                    KeyValue = value;

                    if (KeyValue != null)
                    {
                        KeyValue = KeyValue.Trim();
                    }
                }
            }

            /// <summary>
            /// 配置项的描述。描述为空时为空引用。
            /// </summary>
            public string Comment
            {
                get
                {
                    return KeyComment;
                }
                set
                {
                    // A blank comment is stored as null, so the getter never returns
                    // whitespace-only text from this setter.
                    KeyComment = value;

                    if (KeyComment != null)
                    {
                        KeyComment = KeyComment.Trim();
                    }

                    if (string.IsNullOrEmpty(KeyComment))
                    {
                        KeyComment = null;
                    }
                }
            }

            /// <summary>
            /// 返回配置项的副本。
            /// </summary>
            public IniEntry Clone()
            {
                // The tree nodes built by BuildTree hold such copies, so edits to them never reach
                // the section.
                return new IniEntry(this);
            }
        }

        #endregion 配置项类

        #region 节段类

        /// <summary>
        /// 配置文件中的一个节段，包括名称和其下的配置项。
        /// </summary>
        public class IniSection
        {
            /// <summary>
            /// Internal backing field for Name; it bypasses the setter's trimming and default.
            /// </summary>
            internal string SectionTitle;

            /// <summary>
            /// Ordered entries. Merge and the copy constructor read another section's list
            /// directly.
            /// </summary>
            internal List<IniEntry> Entries;

            /// <summary>
            /// 创建无名的节段。
            /// </summary>
            public IniSection()
            {
                // A null name goes through the setter and becomes "无名".
                Name = null;
                Entries = new List<IniEntry>();
            }

            /// <summary>
            /// 根据名称创建节段。
            /// </summary>
            public IniSection(string name)
            {
                Name = name;
                Entries = new List<IniEntry>();
            }

            /// <summary>
            /// 根据另一个节段创建节段的副本。
            /// </summary>
            public IniSection(IniSection section)
            {
                // A deep copy: every entry is cloned, unlike AddSection and Merge, which share
                // objects.
                Name = section.Name;
                Entries = new List<IniEntry>();

                for (int i = 0; i < section.Entries.Count; i++)
                {
                    Entries.Add(section.Entries[i].Clone());
                }
            }

            /// <summary>
            /// 节段的名称。名称为空时使用“无名”。
            /// </summary>
            public string Name
            {
                get
                {
                    return SectionTitle;
                }
                set
                {
                    // Same normalisation as IniEntry.Name: trimmed, with "无名" for null or blank,
                    // so IndexOfSection can compare names with ==.
                    SectionTitle = value;

                    if (SectionTitle != null)
                    {
                        SectionTitle = SectionTitle.Trim();
                    }

                    if (string.IsNullOrEmpty(SectionTitle))
                    {
                        SectionTitle = "无名";
                    }
                }
            }

            /// <summary>
            /// 添加配置项。同名的配置项会被替换。
            /// </summary>
            public void AddEntry(IniEntry entry)
            {
                if (entry == null)
                {
                    return;
                }

                // Replacement means removing the old entry and appending the new one at the end:
                // in {x, y}, adding x gives {y, x}. The Count check only skips a search over an
                // empty list.
                if (Count > 0)
                {
                    RemoveKey(entry.Name);
                }

                Entries.Add(entry);
            }

            /// <summary>
            /// 根据名称、值和描述添加配置项。
            /// </summary>
            public void AddValue(string name, string value, string comment)
            {
                // The name is normalised by IniEntry.Name, while the value and comment are stored
                // as given.
                AddEntry(new IniEntry(name, value, comment));
            }

            /// <summary>
            /// 把另一个节段的配置项拷贝到自身之中。
            /// </summary>
            public void Merge(IniSection section)
            {
                if (section == null)
                {
                    return;
                }

                for (int i = 0; i < section.Entries.Count; i++)
                {
                    // The other section's entry objects are added directly, so both sections then
                    // hold the same objects.
                    AddEntry(section.Entries[i]);
                }
            }

            /// <summary>
            /// 删除指定名称的配置项。
            /// </summary>
            public void RemoveKey(string name)
            {
                int index = IndexOfKey(name);

                if (index < 0)
                {
                    return;
                }

                // Removes only the first match; names are unique within a section because AddEntry
                // replaces duplicates.
                Entries.RemoveAt(index);
            }

            /// <summary>
            /// 删除指定位置的配置项。
            /// </summary>
            public void RemoveKeyAt(int index)
            {
                // Out-of-range indexes are ignored without an exception.
                if (index < 0 || index >= Count)
                {
                    return;
                }

                Entries.RemoveAt(index);
            }

            /// <summary>
            /// 删除指定的配置项。
            /// </summary>
            public void RemoveEntry(IniEntry entry)
            {
                if (Entries == null)
                {
                    return;
                }

                // IniEntry does not override Equals, so List.Remove matches by reference: only
                // this exact object is removed, and an equal-looking copy such as a BuildTree Tag
                // is not.
                Entries.Remove(entry);
            }

            /// <summary>
            /// 删除全部配置项。
            /// </summary>
            public void Clear()
            {
                Entries.Clear();
            }

            /// <summary>
            /// 获取配置项的数量。
            /// </summary>
            public int Count
            {
                get
                {
                    // Guards against a null list, which Entries, being an internal field, could be
                    // set to from outside the class.
                    if (Entries == null)
                    {
                        return 0;
                    }

                    return Entries.Count;
                }
            }

            /// <summary>
            /// 返回指定名称的配置项，找不到时返回空引用。
            /// </summary>
            public IniEntry FindEntry(string name)
            {
                int index = IndexOfKey(name);

                if (index < 0)
                {
                    return null;
                }

                return Entries[index];
            }

            /// <summary>
            /// 返回指定位置的配置项，位置无效时返回空引用。
            /// </summary>
            public IniEntry EntryAt(int index)
            {
                // Returns null instead of throwing for an invalid index, which lets BuildTree and
                // GetKeyNames index freely within Count.
                if (index < 0 || index >= Count)
                {
                    return null;
                }

                return Entries[index];
            }

            /// <summary>
            /// 返回指定名称的配置项所在的位置，找不到时返回负数。
            /// </summary>
            public int IndexOfKey(string name)
            {
                // A null name is never found, so FindEntry and RemoveKey do nothing for it.
                if (name == null)
                {
                    return -1;
                }

                if (Count < 1)
                {
                    return -1;
                }

                name = name.Trim();

                for (int i = 0; i < Entries.Count; i++)
                {
                    IniEntry entry = Entries[i];

                    // The request is trimmed while stored names are already trimmed, and ==
                    // compares ordinally with case: "Port" does not find "port".
                    if (entry.Name == name)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

        #endregion 节段类
    }

    #endregion IniFile类
}
