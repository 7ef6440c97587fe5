/*
 * Keeps the trigger messages for all levels. They are read from Content/Levels/Triggers.xml when a
 * TriggerStore is made and written back in full to the same file by SaveTriggers. Each Trig holds
 * a screen position, its text and the level index it belongs to. AddTrigger only appends, so
 * duplicate entries are kept.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace BananaSplit
{
    public struct Trig
    {
        public int x, y;
        public string text;
        public int levelIndex;

        public Trig(int x, int y, string text, int levelIndex)
        {
            this.x = x;
            this.y = y;
            this.text = text;
            this.levelIndex = levelIndex;
        }
    }

    public class TriggerStore
    {
        public List<Trig> triggerList = new List<Trig>();

        /// <summary>
        /// Each child of the root element is one trigger, with a level attribute, a pos child
        /// holding x and y attributes, and a text child. A missing pos leaves the position at (0,
        /// 0). A missing level attribute makes Convert.ToInt32 throw on the empty string.
        /// </summary>
        public TriggerStore()
        {
            XmlReader reader;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;


            string path = Path.Combine(StorageContainer.TitleLocation, "Content/Levels/Triggers.xml");
            // XmlReader.Create throws if the file is absent, so the store cannot be built without
            // it.
            reader = XmlReader.Create(path, settings);

            XmlDocument doc = new XmlDocument();
            doc.Load(reader);

            XmlElement element = doc.DocumentElement;

            //loop for each trigger
            foreach (XmlElement node in element.ChildNodes)
            {
                int levelIndex = Convert.ToInt32(node.GetAttribute("level"));
                string text = "";
                int x = 0;
                int y = 0;

                foreach (XmlElement n in node.ChildNodes)
                {
                    if (n.Name == "pos")
                    {
                        x = Convert.ToInt32(n.GetAttribute("x"));
                        y = Convert.ToInt32(n.GetAttribute("y"));
                    }
                    else if (n.Name == "text")
                    {
                        foreach (XmlNode txtNode in n.ChildNodes)
                        {
                            if (txtNode.NodeType == XmlNodeType.Text)
                            {
                                // If the text element holds several text nodes, the last one wins.
                                text = txtNode.Value;
                            }
                        }
                    }
                }

                AddTrigger(x, y, text, levelIndex);
            }
            
            reader.Close();
        }


        public void AddTrigger(int x, int y, string text, int levelIndex)
        {
            Trig trigger = new Trig(x, y, text, levelIndex);
            triggerList.Add(trigger);
        }


        /// <summary>
        /// Writes every trigger in the list, overwriting the file. The root is a triggers element
        /// holding one trigger element per entry, each with its level attribute, a pos element and
        /// a text element. The whitespace writes only lay the file out, and the loader ignores
        /// them.
        /// </summary>
        public void SaveTriggers()
        {
            XmlWriter writer;

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            string path = Path.Combine(StorageContainer.TitleLocation, "Content/Levels/Triggers.xml");
            writer = XmlWriter.Create(path);

            writer.WriteStartDocument();
            writer.WriteWhitespace(Environment.NewLine);
            writer.WriteWhitespace(Environment.NewLine);
            writer.WriteStartElement("triggers");
            writer.WriteWhitespace(Environment.NewLine);
            writer.WriteWhitespace(Environment.NewLine);

            foreach (Trig t in this.triggerList)
            {
                writer.WriteWhitespace("\t");
                writer.WriteStartElement("trigger");
                writer.WriteAttributeString("level", t.levelIndex.ToString());
                writer.WriteWhitespace(Environment.NewLine);

                writer.WriteWhitespace("\t\t");
                writer.WriteStartElement("pos");
                writer.WriteAttributeString("x", t.x.ToString());
                writer.WriteAttributeString("y", t.y.ToString());
                writer.WriteEndElement();
                writer.WriteWhitespace(Environment.NewLine);

                writer.WriteWhitespace("\t\t");
                // WriteElementString escapes characters such as < and &, so the loader reads back
                // the same string.
                writer.WriteElementString("text", t.text);
                writer.WriteWhitespace(Environment.NewLine);

                writer.WriteWhitespace("\t");
                writer.WriteEndElement();
                writer.WriteWhitespace(Environment.NewLine);
                writer.WriteWhitespace(Environment.NewLine);
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }

    } //end class
}
