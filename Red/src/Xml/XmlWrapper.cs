/*
 * Wraps a value so XmlSerializer can write and read it polymorphically. WriteXml records the
 * runtime type in a type attribute, preferring a short name from XmlWrapperTypeFactory. ReadXml
 * resolves that name back to a Type and deserializes the inner element as that type. A short name
 * written this way can only be read back after the same name is registered on the reading side.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Red.Xml {
    public class XmlWrapperTypeFactory {
        protected internal static Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static void Register(string id, Type type) {
            // Dictionary.Add throws ArgumentException on a repeated id, so each short name maps to
            // one type.
            types.Add(id, type);
        }
    }

    public class XmlWrapper<T> : IXmlSerializable {
        public T t;

        public static implicit operator T(XmlWrapper<T> wrapper) {
            return wrapper.t;
        }

        public static implicit operator XmlWrapper<T>(T toWrap) {
            return new XmlWrapper<T>(toWrap);
        }

        public XmlWrapper() { }

        public XmlWrapper(T t) {
            this.t = t;
        }

        /// <summary>
        /// The type attribute holds a registered short name or else an assembly-qualified name. A
        /// name found in neither place leaves type null, and building the serializer then fails; a
        /// type that is not a T is refused before anything is read into it.
        /// </summary>
        public void ReadXml(XmlReader reader) {
            // A missing attribute gives null here, and ContainsKey then throws
            // ArgumentNullException.
            string name = reader.GetAttribute("type");

            Type type = null;
            if (XmlWrapperTypeFactory.types.ContainsKey(name)) {
                type = XmlWrapperTypeFactory.types[name];
            }
            if (type == null) {
                type = Type.GetType(name);
            }
            if (type != null && !typeof(T).IsAssignableFrom(type)) {
                throw new XmlException("The type " + name + " is not a " + typeof(T).FullName + ".");
            }
            
            // Steps past the wrapper's start tag so the serializer sees the inner element;
            // ReadEndElement then consumes the closing tag.
            reader.ReadStartElement();

            XmlSerializer serializer = new XmlSerializer(type);
            this.t = (T)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer) {
            Type type = this.t.GetType();
            XmlSerializer serializer = new XmlSerializer(type);

            string typeName = "";
            foreach (KeyValuePair<string, Type> keyValuePair in XmlWrapperTypeFactory.types) {
                // Matches the exact runtime type, so a subclass of a registered type falls back to
                // the assembly-qualified name.
                if (keyValuePair.Value == type) {
                    typeName = keyValuePair.Key;
                    break;
                }
            }

            if (typeName.Length == 0) {
                typeName = type.AssemblyQualifiedName;
            }
            
            // The attribute must be written before Serialize writes the child element, because
            // attributes cannot follow content.
            writer.WriteAttributeString("type", typeName);
            serializer.Serialize(writer, this.t);
        }

        public XmlSchema GetSchema() {
            return null;
        }
    }
}
