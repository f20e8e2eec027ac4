// Remplaçant de Syncfusion.Blazor : énumérations et réglages que le code du portail utilise.
namespace Syncfusion.Blazor
{
    /// <summary>
    /// This stub declares only three operators, while the Syncfusion.Blazor Operator enum has more,
    /// such as EndsWith and NotEqual.
    /// </summary>
    public enum Operator { Contains, StartsWith, Equal }
}

namespace Syncfusion.Blazor.Grids
{
    public enum ColumnType { None, String, Number, Boolean, Date, DateTime, CheckBox }
    public enum TextAlign { Left, Center, Right }
    public enum FilterType { FilterBar, Menu, Excel, CheckBox }
    public enum SelectionType { Single, Multiple }
    public enum ExportType { AllPages, CurrentPage }
    public enum RowDirection { Horizontal, Vertical }

    public class ExcelExportProperties
    {
        public ExportType ExportType { get; set; }
        public bool IncludeCommandColumn { get; set; }
        public bool IncludeHiddenColumn { get; set; }
        public bool IncludeTemplateColumn { get; set; }
        public bool IncludeHeaderRow { get; set; } = true;
        public object DataSource { get; set; }
    }

    public class RowSelectEventArgs<T> { public T Data { get; set; } public int RowIndex { get; set; } }
    public class RowDeselectEventArgs<T> { public T Data { get; set; } public int RowIndex { get; set; } }
    public class EmptyRecordTemplateContext { }
}
