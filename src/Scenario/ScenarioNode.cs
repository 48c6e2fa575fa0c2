/*
 * Holds one scenario as an ordered list of Command objects, with a cursor that steps through them.
 * A scenario loads either from a TextAsset under Resources/Dialog or from raw XML, and each child
 * element of the root becomes one command. WriteScenario saves the list back as indented XML,
 * while GetLine and SetCursor move the cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Xml;

namespace Scenario
{
    [Serializable]
    public class ScenarioNode
    {
        public List<Command> commands = new List<Command>();
        public string scenarioName { get; protected set; }
        public int cursor { get; protected set; }

        public ScenarioNode()
        {

        }
        public ScenarioNode(string scenarioName)
        {
            /// scenarioName: without folder and extension
            ReadScenario(scenarioName);
            cursor = 0;
        }

        public bool EOF
        {
            get
            {
                // The cursor may equal commands.Count, which SetCursor allows, and EOF is true at
                // that point.
                return (cursor >= commands.Count);
            }
        }

        public void ReadScenario(string scenarioName)
        {
            // Clearing before the load means a missing asset leaves an empty node, which reports
            // EOF at once.
            commands.Clear();
            cursor = 0;
            var data = UnityEngine.Resources.Load<TextAsset>("Dialog/" + scenarioName);

            if (data == null)
            {
                Debug.LogErrorFormat("[{0}] 시나리오를 찾을 수 없습니다.", scenarioName);
                return;
            }

            ReadXmlScenario(data.text);
        }

        public void ReadXmlScenario(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);

            XmlElement sceneNode = xmlDoc.DocumentElement;
            // Commands are appended, not replaced. ReadScenario clears the list first, but calling
            // this method twice directly keeps both sets.
            foreach (XmlNode commandNode in sceneNode.ChildNodes)
            {
                // Text, whitespace and comment nodes have names such as "#text" and "#comment", so
                // only elements become commands.
                if (commandNode.Name.Contains("#"))
                    continue;

                Command command = new Command(commandNode.Name);

                string[] attributes = command.attributes.attributes;
                string[] values = new string[attributes.Length];

                for (int i = 0; i < attributes.Length; ++i)
                {
                    for (int j = 0; j < commandNode.Attributes.Count; ++j)
                    {
                        if (attributes[i] == commandNode.Attributes[j].Name)
                            values[i] = commandNode.Attributes[j].Value;
                    }
                }
                // InnerXml keeps entities escaped; only &lt; and &gt; are turned back into < and
                // >.
                command.data = commandNode.InnerXml
                    .Replace("&lt;", "<")
                    .Replace("&gt;", ">");
                commands.Add(command);
            }
        }

        public void WriteScenario(string filePath)
        {
            XmlTextWriter writer = new XmlTextWriter(filePath, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            writer.WriteStartDocument();
            writer.WriteStartElement("code");
            writer.WriteAttributeString("version", "1.0");

            foreach (Command command in commands)
            {
                // A command with an empty name is written as a Defines.Cmd.None element, so the
                // element name is never empty.
                writer.WriteStartElement(string.IsNullOrEmpty(command.name) ? Defines.Cmd.None : command.name);

                foreach (string atrName in command.attributes.attributes)
                {
                    if (string.IsNullOrEmpty(command[atrName]))
                        continue;

                    writer.WriteAttributeString(atrName, command[atrName]);
                }

                // Body text is written only for None and Dialog commands; other commands keep just
                // their attributes.
                if ((command == Defines.Cmd.None) || (command == Defines.Cmd.Dialog))
                    writer.WriteString(command.data);

                writer.WriteEndElement();
            }

            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        public Command GetLine(int index = -1)
        {
            if (index != -1)
            {
                // Jumping to an index puts the cursor just past it, so the next sequential call
                // continues from there. An index outside the list throws.
                cursor = (index + 1);
                return commands[index];
            }
            // Returns the current command and advances. With the cursor at 2 of 3 commands, this
            // returns commands[2] and sets the cursor to 3, and the next call returns null.
            return (cursor < commands.Count) ? commands[cursor++] : null;
        }

        public void SetCursor(int cursor)
        {
            if (cursor < 0 || commands.Count < cursor)
            {
                // Out-of-range values are clamped: -5 becomes 0, and Count + 3 becomes Count,
                // which is EOF.
                this.cursor = cursor < 0 ? 0 : commands.Count;
                Debug.LogWarningFormat("[Cursor: {0}] 유효하지 않은 커서값입니다. '{0}'으로 값이 변경되었습니다.", cursor, this.cursor);
            }
            else
            {
                this.cursor = cursor;
            }
        }
    }
}
