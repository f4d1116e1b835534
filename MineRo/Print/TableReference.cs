/*
 * Plain settable properties describing a referenced table: its name, its key and display columns,
 * and two flags.
 */
namespace MineRo.Print
{
    public class TableReference
    {
        public string TableName { get; set; }
        public string KeyColumn { get; set; }
        public string DisplayColumn { get; set; }
        public bool IsValueDisplayed { get; set; }
        public bool IsTranslated { get; set; }
    }
}
