/*
 * Holds property-grid rows and shows them to a PropertyGrid. CustomProperty carries one row's
 * name, value, flags, category and description. CustomPropertyGridClass keeps the rows in its
 * CollectionBase list and, as an ICustomTypeDescriptor, reports each visible row as a property of
 * its own through the nested descriptor. The grid reads and writes values through that descriptor
 * straight into the row's Value, so an edit lands on the CustomProperty object itself. The string
 * overload of Add builds rows whose texts come from ResourceFetcher, so the resource keys must
 * follow its prefix-and-field pattern.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace SysFramework.Widgets.BriroNex
{
    /// <summary>
    /// One row of a property grid: a named value with its category and description.
    /// </summary>
    public class CustomProperty
    {
        /// <summary>
        /// Only Value can change after construction; the other properties have private setters.
        /// </summary>
        public CustomProperty(string p_strName, object p_objValue, bool p_blnReadOnly, bool p_blnVisible, string p_strCategory, string p_strDescription)
        {
            Name = p_strName;
            Value = p_objValue;
            ReadOnly = p_blnReadOnly;
            Visible = p_blnVisible;
            Category = p_strCategory;
            Description = p_strDescription;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
        public bool ReadOnly { get; private set; }
        public bool Visible { get; private set; }
        public string Category { get; private set; }
        public string Description { get; private set; }
    }

    /// <summary>
    /// The rows a PropertyGrid shows: each visible CustomProperty as a property of its own.
    /// </summary>
    public class CustomPropertyGridClass : CollectionBase, ICustomTypeDescriptor
    {
        public void Add(CustomProperty p_objProperty)
        {
            List.Add(p_objProperty);
        }

        /// <summary>adds a row whose name, category and description are the texts of the keys PREFIX_DISPNAME_FIELD, _CATEGORY_ and _DESCRIP_</summary>
        internal void Add(string p_strKeyPrefix, string p_strField, object p_objValue)
        {
            // The row is always read-only and visible. For example, prefix
            // "CONTACTPROPERTYDETAILS" and field "EMAIL1" read the keys
            // CONTACTPROPERTYDETAILS_DISPNAME_EMAIL1, CONTACTPROPERTYDETAILS_CATEGORY_EMAIL1 and
            // CONTACTPROPERTYDETAILS_DESCRIP_EMAIL1. A missing key shows as the key text itself.
            Add(new CustomProperty(ResourceFetcher.GetString(p_strKeyPrefix + "_DISPNAME_" + p_strField), p_objValue, true, true,
                ResourceFetcher.GetString(p_strKeyPrefix + "_CATEGORY_" + p_strField), ResourceFetcher.GetString(p_strKeyPrefix + "_DESCRIP_" + p_strField)));
        }

        public CustomProperty this[int p_intIndex]
        {
            // The item is cast back to CustomProperty. An index outside the list throws from the
            // underlying list.
            get { return (CustomProperty)List[p_intIndex]; }
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] p_arrAttributes)
        {
            // The attribute filter is ignored and only Visible decides. Rows keep their list
            // order. Hidden rows stay in the list and can still be reached through the indexer.
            PropertyDescriptorCollection objProperties = new PropertyDescriptorCollection(null);
            foreach (CustomProperty objProperty in List)
                if (objProperty.Visible)
                    objProperties.Add(new CustomPropertyDescriptor(objProperty));
            return objProperties;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        /// <summary>
        /// There is no default property, so the grid starts with no row picked for it.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type p_objEditorBaseType) { return TypeDescriptor.GetEditor(this, p_objEditorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] p_arrAttributes) { return TypeDescriptor.GetEvents(this, p_arrAttributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        /// <summary>
        /// Every descriptor belongs to this collection. The grid passes this object back as the
        /// component, and the descriptor methods ignore that argument.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor p_objDescriptor) { return this; }

        private class CustomPropertyDescriptor : PropertyDescriptor
        {
            private readonly CustomProperty m_objProperty;

            internal CustomPropertyDescriptor(CustomProperty p_objProperty)
                : base(p_objProperty.Name ?? string.Empty, null)
            {
                m_objProperty = p_objProperty;
            }

            public override string Category { get { return m_objProperty.Category; } }
            public override string Description { get { return m_objProperty.Description; } }
            public override Type ComponentType { get { return typeof(CustomPropertyGridClass); } }
            public override bool IsReadOnly { get { return m_objProperty.ReadOnly; } }
            /// <summary>
            /// A null value is reported as string, so the grid still has a type. Otherwise the type
            /// follows the current value and changes if Value is replaced by one of another type.
            /// </summary>
            public override Type PropertyType { get { return m_objProperty.Value == null ? typeof(string) : m_objProperty.Value.GetType(); } }
            /// <summary>
            /// A row cannot be reset, and its value is never marked for serialization.
            /// </summary>
            public override bool CanResetValue(object p_objComponent) { return false; }
            public override object GetValue(object p_objComponent) { return m_objProperty.Value; }
            public override void ResetValue(object p_objComponent) { }
            public override void SetValue(object p_objComponent, object p_objValue) { m_objProperty.Value = p_objValue; }
            public override bool ShouldSerializeValue(object p_objComponent) { return false; }
        }
    }
}
