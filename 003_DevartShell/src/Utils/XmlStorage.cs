using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

namespace Devart.Shell.Utils {
	/// <summary>
	/// Provides general functionality for storing vendor and shell options.
	/// </summary>
	public class XmlStorageGeneral : IObjectStorage, IDisposable {
		protected const string NamespaceXml = "xml";
		protected const string SpaceAttribute = "space";
		protected const string TypeAttribute = "type";
		protected const string PreserveValue = "preserve";
		protected const string Base64Value = "base64Binary";

		/// <summary>
		/// The Tag name for the XmlNode containing suboptions.
		/// </summary>
		protected const string SubOptionsXmlElement = "SubOptions";

		/// <summary>
		/// Name of the property tag.
		/// </summary>
		public static readonly string PropertyXmlElement = "PropertyValue";
		/// <summary>
		/// Property name.
		/// </summary>
		public static readonly string MemberNameXmlAtribute = "Name";
		/// <summary>
		/// Name of property value.
		/// </summary>
		protected const string MemberValueXmlAtribute = "Value";

		/// <summary>
		/// XmlTextWriter to store options.
		/// </summary>
		protected XmlWriter xmlOut;
		protected XmlStorageNamingConvention nameConvention;

		private bool disposed;

		/// <overloads>
		/// Initializes a new instance of the <see cref="XmlStorage"><b>XmlStorage</b></see> class.
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlStorage"><b>XmlStorage</b></see> class with the 
		/// specified <see cref="System.Xml.XmlReader">XmlReader</see> and <see cref="System.Xml.XmlWriter">XmlWriter</see>.
		/// </summary>
		/// <param name="xmlIn">Input Xml.</param>
		/// <param name="xmlOut">Output Xml.</param>
		public XmlStorageGeneral(XmlReader xmlIn, XmlWriter xmlOut): this(xmlIn, xmlOut, XmlStorageNamingConvention.Attribute) {
		}
		public XmlStorageGeneral(XmlReader xmlIn, XmlWriter xmlOut, XmlStorageNamingConvention convention) {
			nameConvention = convention;
			this.xmlOut = xmlOut;
            // Whitespace is switched to Significant while the cache is built, so that
            // xml:space="preserve" strings keep their spaces. The caller's setting is restored
            // even if parsing throws.
            XmlTextReader reader = xmlIn as XmlTextReader;
            WhitespaceHandling whitespace = WhitespaceHandling.None;
            try
            {
                if (reader != null)
                {
                    whitespace = reader.WhitespaceHandling;
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                }
			    CreateCache(xmlIn);
            }
            finally
            {
                if (reader != null)
                {
                    reader.WhitespaceHandling = whitespace;
                }
            }
		}

		#region IObjectStorage Members

		/// <inheritdoc/>
		public StorageType Type {
			get {
				return StorageType.Xml;
			}
		}

		/// <summary>
		/// Sets and retrieves a property value.
		/// <seealso cref="IObjectStorage.this">IObjectStorage.this[...]</seealso>
		/// </summary>
		public virtual object this[string name] {
			get {
				object result = null;
				Cache.TryGetValue(name, out result);
				return result;
			}
			set {
				if (nameConvention == XmlStorageNamingConvention.Attribute) {
					xmlOut.WriteStartElement(PropertyXmlElement);
					xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);
				} else if (nameConvention == XmlStorageNamingConvention.Tag) {
					xmlOut.WriteStartElement(name);
				}
				// Strings are marked xml:space="preserve" so that leading and trailing blanks
				// survive a round trip. Byte arrays are written as base64 and tagged with
				// xml:type, which lets CreateCache turn them back into byte[].
				if (value is string || value is char) {
					xmlOut.WriteAttributeString(NamespaceXml, SpaceAttribute, null, PreserveValue);
				} else if (value is byte[]) {
					xmlOut.WriteAttributeString(NamespaceXml, TypeAttribute, null, Base64Value);
					value = Convert.ToBase64String((Byte[])value);
				}
				// Guid is written as text; this assumes WriteValue would not accept it directly.
				object currValue = (value is Guid) ? ((Guid)value).ToString() : value;  
				xmlOut.WriteValue(currValue);
				xmlOut.WriteEndElement();
			}
		}

		#endregion

		protected Dictionary<string, object> Cache {
			get {
				return path.Peek();
			}
		}

		protected virtual string SubElementName {
			get {
				return SubOptionsXmlElement;
			}
		}

		protected bool Disposed {
			get {
				return disposed;
			}
		}


		#region IObjectStorage Members

		/// <inheritdoc />
		public bool Contains(string name) {
			return Cache.ContainsKey(name);
		}

		/// <inheritdoc />
		public void OpenSubNode(string name, bool createNew) {
			if (createNew) {
				xmlOut.WriteStartElement(SubElementName);
				xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);
				return;
			}
			string xml = (string)this[name];
			if (xml == null) {
				throw new System.Collections.Generic.KeyNotFoundException();
			}

			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			reader.XmlResolver = null;
			reader.MoveToContent();
			// Skips past the SubOptions start element so that CreateCache reads its children and
			// stops at its end tag.
			reader.Read();
			CreateCache(reader);
		}

		private Stack<Dictionary<string, object>> path = new Stack<Dictionary<string,object>>();
		/// <inheritdoc />
		public void CloseSubNode() {
			if (path.Count > 1) {
				path.Pop();
				return;
			}
			xmlOut.WriteEndElement();
		}

		/// <inheritdoc />
		public string[] GetChildrenNames() {
			string[] keys = new string[Cache.Keys.Count];
			Cache.Keys.CopyTo(keys, 0);

			return keys;
		}

		/// <summary>
		/// Reads sibling elements up to the parent's end tag into a new cache level. A SubOptions
		/// child is kept whole as raw XML and parsed only when it is opened. Elements without a
		/// name are skipped, and a duplicate name throws from Dictionary.Add.
		/// </summary>
		private void CreateCache(XmlReader xmlIn) {
			if (xmlIn == null) {
				return;
			}

			path.Push(new Dictionary<string, object>());

			object optName = null;
			object optObj = null;

			while (!xmlIn.EOF && xmlIn.NodeType != XmlNodeType.EndElement) {
				if (xmlIn.Name == SubOptionsXmlElement) {
					optName = xmlIn.GetAttribute(MemberNameXmlAtribute);
					optObj = xmlIn.ReadOuterXml();
				} else {
					if (nameConvention == XmlStorageNamingConvention.Attribute) {
						optName = xmlIn.GetAttribute(MemberNameXmlAtribute);
					} else if (nameConvention == XmlStorageNamingConvention.Tag) {
						optName = xmlIn.Name;
					}
					string valueType = xmlIn.GetAttribute(NamespaceXml + ":" + TypeAttribute);

					// InvariantCultureIgnoreCase with a null type attribute gives a non-zero
					// result, so untyped elements fall through to ReadElementContentAsObject and
					// come back as strings.
					if (string.Compare(valueType, Base64Value, StringComparison.InvariantCultureIgnoreCase) == 0) {
						string base64 = xmlIn.ReadElementContentAsString();
						optObj = Convert.FromBase64String(base64);
					} else {
						optObj = xmlIn.ReadElementContentAsObject();
					}
				}

				if (optName != null && optObj != null) {
					Cache.Add(optName.ToString(), optObj);
				}
			}
		}

		#region IDisposable Members

		/// <inheritdoc />
		protected virtual void Dispose(bool disposing) {
			disposed = true;
		}

		/// <inheritdoc />
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		#endregion
	}
    /// <summary>
    /// XML storage over a stream or a reader/writer pair. Option groups are written as nested
    /// SubOptions elements.
    /// </summary>
    public class XmlStorage :XmlStorageGeneral
    {
        private bool closeOutput;

        #region Constructors
        /// <overloads>
        /// Initializes a new instance of the <see cref="XmlStorage"><b>XmlStorage</b></see> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of this class using the specified <see cref="System.IO.Stream">Stream</see>.
        /// </summary>
        /// <param name="stream">The specified <b>Stream</b>.</param>
        public XmlStorage(Stream stream) : this(stream, XmlStorageNamingConvention.Attribute) {
        }
        public XmlStorage(Stream stream, XmlStorageNamingConvention convention) :
            base( CreateReader(stream),
                  new XmlTextWriter(stream, Encoding.UTF8),
                  convention) {
            // Only the writer created here is closed on Dispose. Writers passed in by the caller
            // are left open.
            closeOutput = true;
        }
        /// <summary>
        /// Initializes a new instance of this class with the specified <see cref="System.Xml.XmlReader">XmlReader</see> and <see cref="System.Xml.XmlWriter">XmlWriter</see>.
        /// </summary>
        /// <param name="xmlIn">Input Xml.</param>
        /// <param name="xmlOut">Output Xml.</param>
        public XmlStorage(XmlReader xmlIn, XmlWriter xmlOut): this(xmlIn, xmlOut, XmlStorageNamingConvention.Attribute) {
        }

        public XmlStorage(XmlReader xmlIn, XmlWriter xmlOut, XmlStorageNamingConvention convention)
            : base(xmlIn, xmlOut, convention) {
        }

        /// <summary>
        /// The stream holds the property elements side by side, as the writer puts them, so it is
        /// read as a fragment; an empty stream gives an empty cache.
        /// </summary>
        private static XmlTextReader CreateReader(Stream stream) {
            XmlTextReader reader = new XmlTextReader(stream, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            reader.MoveToContent();
            return reader;
        }
        #endregion
		#region IObjectStorage Members

		/// <inheritdoc/>
		public override object this[string name] {
			get {
				return base[name];
			}
			set {
				// With no writer, values go into the current cache level so that they can be read
				// back in memory.
				if (xmlOut == null) {
					Cache[name] = value;
					return;
				}
				if (value is IOptionGroup) {
					IOptionGroup group = value as IOptionGroup;
					xmlOut.WriteStartElement(SubOptionsXmlElement);
					xmlOut.WriteAttributeString(MemberNameXmlAtribute, name);

					group.Save(xmlOut);

					xmlOut.WriteEndElement();
				} else {
					base[name] = value;
				}
			}
		}

		#endregion

        #region IDisposable Members

		/// <inheritdoc />
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (!Disposed) {
					if (xmlOut != null) {
						if (closeOutput) {
							xmlOut.Close();
						}
					}
				}
			}
			base.Dispose(disposing);
		}
		#endregion
    }
}
