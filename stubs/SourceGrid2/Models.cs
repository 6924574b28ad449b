// Stand-in for the SourceGrid2 grid library (and the SourceLibrary validator it rests on): only what ConfigEdit calls.
namespace SourceLibrary.ComponentModel.Validator
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The value check of a data model: the empty value of its type, and typed text turned into a value of that type.
    /// </summary>
    public class ValueTypeValidator
    {
        private readonly Type valueType;

        internal ValueTypeValidator(Type valueType)
        {
            this.valueType = valueType;
        }

        public object DefaultValue
        {
            get
            {
                if (valueType == typeof(string))
                    return string.Empty;
                return valueType.IsValueType ? Activator.CreateInstance(valueType) : null;
            }
        }

        /// <summary>
        /// Throws FormatException or InvalidCastException when the text is no value of the type.
        /// </summary>
        internal object ValueFromText(string text)
        {
            return Convert.ChangeType(text, valueType, CultureInfo.CurrentCulture);
        }
    }
}

namespace SourceGrid2.DataModels
{
    using System;
    using SourceLibrary.ComponentModel.Validator;

    public interface IDataModel
    {
        object DefaultValue { get; }
        EditableMode EditableMode { get; set; }
    }

    internal class DataModel : ValueTypeValidator, IDataModel
    {
        internal DataModel(Type valueType) : base(valueType)
        {
        }

        public EditableMode EditableMode { get; set; }
    }
}

namespace SourceGrid2.VisualModels
{
    using System.Drawing;

    /// <summary>
    /// The look of a cell: the control colour of a header, or the window colour of a plain cell.
    /// </summary>
    public class Common
    {
        internal static readonly Common Plain = new Common(false);

        public Common(bool headerLook)
        {
            BackColor = headerLook ? SystemColors.Control : SystemColors.Window;
        }

        internal Color BackColor { get; private set; }
    }
}

namespace SourceGrid2
{
    using System;
    using SourceGrid2.DataModels;

    /// <summary>
    /// How a cell enters editing.
    /// </summary>
    [Flags]
    public enum EditableMode
    {
        Focus = 1,
        SingleClick = 2,
        AnyKey = 4,
        F2Key = 8
    }

    public static class Utility
    {
        public static IDataModel CreateDataModel(Type valueType)
        {
            return new DataModel(valueType);
        }
    }
}
