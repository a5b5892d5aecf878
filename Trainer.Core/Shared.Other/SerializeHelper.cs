/*
 * Writes objects to UTF-8 XML files and reads them back with an XmlSerializer built for the given
 * runtime type. Every method catches all exceptions: the writers print or drop the error, and the
 * readers return null. A null result therefore covers a missing file, malformed XML and a type
 * mismatch alike. Both readers build their XmlReader from the same settings helper.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Shared.Other
{
    public static class SerializeHelperXML
    {
        /// <summary>
        /// Overwrites any existing file. On failure, the exception is written to the console and
        /// the method returns normally.
        /// </summary>
        public static void Serialize(object o, Type objectType, String fileName)
        {
            try
            {
                // create an instance of the XmlSerializer class;
                // specify the type of object to be serialized
                XmlSerializer serializer = new XmlSerializer(objectType);
                using (
                    StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    serializer.Serialize(writer, o);
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// With append true, the new XML document goes after whatever the file already holds, so
        /// the file can end up with several root elements. Errors are discarded without any output.
        /// </summary>
        public static void Serialize(object o, Type objectType, String fileName, bool append)
        {
            try
            {
                // create an instance of the XmlSerializer class;
                // specify the type of object to be serialized
                XmlSerializer serializer = new XmlSerializer(objectType);
                using (
                    StreamWriter writer = new StreamWriter(fileName, append, Encoding.UTF8))
                {
                    serializer.Serialize(writer, o);
                    writer.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public static Object Deserialize(Type objectType, String fileName)
        {
            try
            {
                // A missing file returns null before any serializer is built.
                if (File.Exists(fileName) == false)
                {
                    return null;
                }
                XmlSerializer serializer = new XmlSerializer(objectType);
                object result;
                using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                    {
                        result = serializer.Deserialize(xmlReader);
                    }

                    reader.Close();
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes XML text rather than a file name. StreamWriter.Write(object) writes the ToString
        /// output of o into memory as UTF-8, and the stream is rewound to position 0 so that the
        /// reader starts at the first byte.
        /// </summary>
        public static Object Deserialize(object o, Type objectType)
        {
            try
            {
                var memstream = new MemoryStream();
                var writer = new StreamWriter(memstream);
                writer.Write(o);
                writer.Flush();
                memstream.Position = 0;
                XmlSerializer serializer = new XmlSerializer(objectType);
                object result;
                using (memstream)
                {
                    using (XmlReader xmlReader = XmlReader.Create(memstream, CreateSafeReaderSettings()))
                    {
                        result = serializer.Deserialize(xmlReader);
                    }
                    memstream.Close();
                }
                writer.Close();

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Ignoring the DTD and clearing the resolver means document type declarations are skipped
        /// and no external entities or resources are fetched while reading.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
        }
    }
}
