using System;
using System.ComponentModel;
using System.Reflection;

namespace Devart.Shell.Utils {

	/// <summary>
	/// Indicates option group auto controller class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class OptionGroupControllerAttribute : Attribute {
		/// <summary>
		/// Initializes an instance of <b>OptionGroupControllerAttribute</b>.
		/// </summary>
		/// <param name="controllerType">Auto controller type, declared for current class.</param>
		public OptionGroupControllerAttribute(Type controllerType) {
			ControllerType = controllerType;
		}

		/// <summary>
		/// Declared auto controller type.
		/// </summary>
		public readonly Type ControllerType;
	}
	
	/// <summary>
	/// The value of an option can take any values that are
	/// specified in this attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false,
	 AllowMultiple = false)]
	public sealed class DefaultIfAttribute : Attribute {
		/// <summary>
		/// The values that the option can be set to.
		/// </summary>
		private readonly object[] values;

		/// <summary>
		/// Initializes an instance of the <see cref="DefaultIfAttribute"/>.
		/// </summary>
		/// <param name="values">The values that the option can be set to</param>
		public DefaultIfAttribute(params object[] values) {
			this.values = values;
		}

		/// <summary>
		/// The values that the option can be set to.
		/// </summary>
		public object[] Values {
			get {
				return values;
			}
		}
	}


	/// <summary>
	/// Class for store options, defined in classes, annotated
	/// with attributes: <b>CategoryInfoAttribute</b>, <b>StringResourceAttribute</b>,
	/// <b>FullDescriptionAttribute</b>, <b>ShortDescriptionAttribute</b>, <b>BrowsableAttribute</b>.
	/// </summary>
	public class OptionInfo {
		#region Private Fields
		private object defaultValue;
		private bool hasDefaultValue;
		#endregion
		
		/// <summary>
		/// Reflection info, about fields and properties, defining this option.
		/// </summary>
		public readonly MemberInfo MemberInfo;

        /// <summary>
        /// Member type converter.
        /// </summary>
        public readonly TypeConverter Converter;

		/// <summary>
		/// Stores category info.
		/// </summary>
		public readonly CategoryInfoAttribute CategoryInfo;
		
		private readonly BrowsableAttribute browsableAttr;
        private readonly DisplayNameAttribute displayNameAttr;
		private readonly StringResourceAttribute nameAttr;
		private readonly ShortDescriptionAttribute displayTextAttr;
		private readonly FullDescriptionAttribute fullDescriptionAttr;
		private readonly SortOrderAttribute sortOrderAttr;

		#region Property HasDefaultValue
		/// <summary>
		/// Option value was assigned by default or not.
		/// </summary>
		public bool HasDefaultValue {
			get {
				return hasDefaultValue;
			}
			internal set {
				hasDefaultValue = value;
			}
		}
		#endregion 

		#region Property DefaultValue
		/// <summary>
		/// Option default value.
		/// </summary>
		public object DefaultValue {
			get {
				return defaultValue;
			}
			internal set {
				defaultValue = value;
			}
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="OptionInfo"><b>OptionInfo</b></see> class with the
		/// specified 
		/// <see cref="System.Reflection.MemberInfo">MemberInfo</see>, 
		/// <see cref="CategoryInfoAttribute">CategoryInfoAttribute</see>, 
		/// <see cref="StringResourceAttribute">StringResourceAttribute</see>, 
		/// <see cref="FullDescriptionAttribute">FullDescriptionAttribute</see>, 
		/// <see cref="ShortDescriptionAttribute">ShortDescriptionAttribute</see>, 
		/// <see cref="System.ComponentModel.BrowsableAttribute">BrowsableAttribute</see>, 
		/// <see cref="System.ComponentModel.DisplayNameAttribute">DisplayNameAttribute</see>.
		/// <b>hasDefaultObject</b> indicates that option has default value or not.
		/// </summary>
		/// <param name="memberInfo">The specified <b>MemberInfo</b>.</param>
		/// <param name="converter">The member type converter.</param>
		/// <param name="categoryInfoAttr">The specified <b>CategoryInfoAttribute</b>.</param>
		/// <param name="nameAttr">The specified <b>StringResourceAttribute</b>.</param>
		/// <param name="fullDescAttr">The specified <b>FullDescriptionAttribute</b>.</param>
		/// <param name="displayTextAttr">The specified <b>ShortDescriptionAttribute</b>.</param>
		/// <param name="sortOrderAttr">The specified <b>SortOrderAttribute</b>.</param>
		/// <param name="browsableAttr">The specified <b>BrowsableAttribute</b>.</param>
		/// <param name="displayNameAttr">The specified <b>DisplayNameAttribute</b>.</param>
		/// <param name="defaultObject">The specified default value.</param>
		/// <param name="hasDefaultObject">if set to <c>true</c> () has default value.</param>
		public OptionInfo(MemberInfo memberInfo, TypeConverter converter,
			CategoryInfoAttribute categoryInfoAttr, StringResourceAttribute nameAttr,
			FullDescriptionAttribute fullDescAttr, ShortDescriptionAttribute displayTextAttr,
			SortOrderAttribute sortOrderAttr, BrowsableAttribute browsableAttr, DisplayNameAttribute displayNameAttr,
			bool hasDefaultObject, object defaultObject) {
			this.MemberInfo = memberInfo;
            this.Converter = converter;
            this.CategoryInfo = categoryInfoAttr;
			this.HasDefaultValue = hasDefaultObject;
			this.DefaultValue = defaultObject;
			
			this.nameAttr = nameAttr;
			this.fullDescriptionAttr = fullDescAttr;
			this.displayTextAttr = displayTextAttr;
			this.sortOrderAttr = sortOrderAttr;
			
			this.browsableAttr = browsableAttr;
			this.displayNameAttr = displayNameAttr;
		}
	
		/// <summary>
		/// Option ID.
		/// </summary>
		public string Id {
			// The Id is always the member name and does not depend on DisplayName, so it stays
			// stable when the display text changes.
			get {
				return MemberInfo.Name;
			}
		}

		/// <summary>
		/// Category Id
		/// </summary>
		public string CategoryInfoId {
			get {
				if(CategoryInfo != null){
					return CategoryInfo.Id;
				} else {
					return string.Empty;
				}
			}
		}
	
		/// <summary>
		/// Browsable.
		/// </summary>
		public bool Browsable {
			get {
				// Options with no BrowsableAttribute count as browsable.
				return browsableAttr == null || browsableAttr.Browsable;
			}
		}

		/// <summary>
		/// Name.
		/// </summary>
		public string Name {
			get {
				// StringResourceAttribute outranks DisplayName. With neither, Name is empty, and
				// DisplayText then falls back to that empty string.
				if (nameAttr != null) {
					return nameAttr.GetValue();
				} else if (displayNameAttr != null) {
					return displayNameAttr.DisplayName;
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Display Text.
		/// </summary>
		public string DisplayText {
			get {
				if(displayTextAttr != null){
					return displayTextAttr.GetValue();
				}else{
					return Name;
				}
			}
		}

        /// <summary>
        /// Description.
        /// </summary>
        public string Description
        {
            get
            {
                if (fullDescriptionAttr != null)
                {
					return fullDescriptionAttr.GetValue();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

		/// <summary>
		/// Sort Order.
		/// </summary>
		public int SortOrder {
			get {
				if(sortOrderAttr != null) {
					return sortOrderAttr.Order;
				}				
				// -1 marks options with no SortOrderAttribute.
				return -1;
			}
		}
		
		/// <summary>
		/// Overrides <b>Object.ToString</b>.
		/// </summary>
		/// <returns>The member name.</returns>
		public override string ToString() {
			return MemberInfo.Name;
		}

    }
}
