// Stands in for SQL Server Management Studio's query windows: the script factory opens a new query window on a
// connection as the active document (EnvDTE.Document), whose text selection (EnvDTE.TextSelection) inserts text
// at the caret. The members that the add-in does not use throw NotSupportedException.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace SsmsHost
{
    internal sealed class QueryWindowFactory : IScriptFactory
    {
        private readonly MainForm mainForm;
        private int scriptCount;

        public QueryWindowFactory(MainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        /// <summary>
        /// The window is named after the server and database it is connected to.
        /// </summary>
        public void CreateNewBlankScript(ScriptType scriptType, UIConnectionInfo connectionInfo, IDbConnection connection)
        {
            string caption = string.Format("SQLQuery{0}.sql - {1}.{2}", ++scriptCount, connectionInfo.ServerName, connection.Database);
            mainForm.OpenDocument(new QueryDocument(caption, connection).Page);
        }
    }

    internal sealed class QueryDocument : Document
    {
        private readonly TabPage page;
        private readonly TextBox editor;
        private readonly IDbConnection connection;

        public QueryDocument(string caption, IDbConnection connection)
        {
            this.connection = connection;
            editor = new TextBox();
            editor.Multiline = true;
            editor.AcceptsTab = true;
            editor.ScrollBars = ScrollBars.Both;
            editor.WordWrap = false;
            editor.Font = new Font(FontFamily.GenericMonospace, 10f);
            editor.Dock = DockStyle.Fill;
            page = new TabPage(caption);
            page.Controls.Add(editor);
            page.Tag = this;
        }

        internal TabPage Page
        {
            get { return page; }
        }

        public object Selection
        {
            get { return new QueryTextSelection(editor); }
        }

        public DTE DTE { get { throw new NotSupportedException(); } }
        public string Kind { get { throw new NotSupportedException(); } }
        public Documents Collection { get { throw new NotSupportedException(); } }
        public Window ActiveWindow { get { throw new NotSupportedException(); } }
        public string FullName { get { throw new NotSupportedException(); } }
        public string Name { get { throw new NotSupportedException(); } }
        public string Path { get { throw new NotSupportedException(); } }
        public bool ReadOnly { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public bool Saved { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Windows Windows { get { throw new NotSupportedException(); } }
        public ProjectItem ProjectItem { get { throw new NotSupportedException(); } }
        public object get_Extender(string ExtenderName) { throw new NotSupportedException(); }
        public object ExtenderNames { get { throw new NotSupportedException(); } }
        public string ExtenderCATID { get { throw new NotSupportedException(); } }
        public int IndentSize { get { throw new NotSupportedException(); } }
        public string Language { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int TabSize { get { throw new NotSupportedException(); } }
        public string Type { get { throw new NotSupportedException(); } }
        public void Activate() { throw new NotSupportedException(); }
        public void Close(vsSaveChanges Save) { throw new NotSupportedException(); }
        public Window NewWindow() { throw new NotSupportedException(); }
        public bool Redo() { throw new NotSupportedException(); }
        public bool Undo() { throw new NotSupportedException(); }
        public vsSaveStatus Save(string FileName) { throw new NotSupportedException(); }
        public object Object(string ModelKind) { throw new NotSupportedException(); }
        public void PrintOut() { throw new NotSupportedException(); }
        public void ClearBookmarks() { throw new NotSupportedException(); }
        public bool MarkText(string Pattern, int Flags) { throw new NotSupportedException(); }
        public bool ReplaceText(string FindText, string ReplaceText, int Flags) { throw new NotSupportedException(); }
    }

    internal sealed class QueryTextSelection : TextSelection
    {
        private readonly TextBox editor;

        public QueryTextSelection(TextBox editor)
        {
            this.editor = editor;
        }

        /// <summary>
        /// Replaces the selection with the text and leaves the caret after it; only that way of
        /// inserting is supported.
        /// </summary>
        public void Insert(string Text, int vsInsertFlagsCollapseToEndValue)
        {
            if (vsInsertFlagsCollapseToEndValue != (int)vsInsertFlags.vsInsertFlagsCollapseToEnd)
            {
                throw new NotSupportedException();
            }
            editor.SelectedText = Text;
        }

        public DTE DTE { get { throw new NotSupportedException(); } }
        public TextDocument Parent { get { throw new NotSupportedException(); } }
        public VirtualPoint AnchorPoint { get { throw new NotSupportedException(); } }
        public VirtualPoint ActivePoint { get { throw new NotSupportedException(); } }
        public int AnchorColumn { get { throw new NotSupportedException(); } }
        public int BottomLine { get { throw new NotSupportedException(); } }
        public VirtualPoint BottomPoint { get { throw new NotSupportedException(); } }
        public int CurrentColumn { get { throw new NotSupportedException(); } }
        public int CurrentLine { get { throw new NotSupportedException(); } }
        public bool IsEmpty { get { throw new NotSupportedException(); } }
        public bool IsActiveEndGreater { get { throw new NotSupportedException(); } }
        public string Text { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int TopLine { get { throw new NotSupportedException(); } }
        public VirtualPoint TopPoint { get { throw new NotSupportedException(); } }
        public TextPane TextPane { get { throw new NotSupportedException(); } }
        public vsSelectionMode Mode { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public TextRanges TextRanges { get { throw new NotSupportedException(); } }
        public void ChangeCase(vsCaseOptions How) { throw new NotSupportedException(); }
        public void CharLeft(bool Extend, int Count) { throw new NotSupportedException(); }
        public void CharRight(bool Extend, int Count) { throw new NotSupportedException(); }
        public void ClearBookmark() { throw new NotSupportedException(); }
        public void Collapse() { throw new NotSupportedException(); }
        public void OutlineSection() { throw new NotSupportedException(); }
        public void Copy() { throw new NotSupportedException(); }
        public void Cut() { throw new NotSupportedException(); }
        public void Paste() { throw new NotSupportedException(); }
        public void Delete(int Count) { throw new NotSupportedException(); }
        public void DeleteLeft(int Count) { throw new NotSupportedException(); }
        public void DeleteWhitespace(vsWhitespaceOptions Direction) { throw new NotSupportedException(); }
        public void EndOfLine(bool Extend) { throw new NotSupportedException(); }
        public void StartOfLine(vsStartOfLineOptions Where, bool Extend) { throw new NotSupportedException(); }
        public void EndOfDocument(bool Extend) { throw new NotSupportedException(); }
        public void StartOfDocument(bool Extend) { throw new NotSupportedException(); }
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref TextRanges Tags) { throw new NotSupportedException(); }
        public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) { throw new NotSupportedException(); }
        public bool FindText(string Pattern, int vsFindOptionsValue) { throw new NotSupportedException(); }
        public bool ReplaceText(string Pattern, string Replace, int vsFindOptionsValue) { throw new NotSupportedException(); }
        public void GotoLine(int Line, bool Select) { throw new NotSupportedException(); }
        public void Indent(int Count) { throw new NotSupportedException(); }
        public void Unindent(int Count) { throw new NotSupportedException(); }
        public void InsertFromFile(string File) { throw new NotSupportedException(); }
        public void LineDown(bool Extend, int Count) { throw new NotSupportedException(); }
        public void LineUp(bool Extend, int Count) { throw new NotSupportedException(); }
        public void MoveToPoint(TextPoint Point, bool Extend) { throw new NotSupportedException(); }
        public void MoveToLineAndOffset(int Line, int Offset, bool Extend) { throw new NotSupportedException(); }
        public void MoveToAbsoluteOffset(int Offset, bool Extend) { throw new NotSupportedException(); }
        public void NewLine(int Count) { throw new NotSupportedException(); }
        public void SetBookmark() { throw new NotSupportedException(); }
        public bool NextBookmark() { throw new NotSupportedException(); }
        public bool PreviousBookmark() { throw new NotSupportedException(); }
        public void PadToColumn(int Column) { throw new NotSupportedException(); }
        public void SmartFormat() { throw new NotSupportedException(); }
        public void SelectAll() { throw new NotSupportedException(); }
        public void SelectLine() { throw new NotSupportedException(); }
        public void SwapAnchor() { throw new NotSupportedException(); }
        public void Tabify() { throw new NotSupportedException(); }
        public void Untabify() { throw new NotSupportedException(); }
        public void WordLeft(bool Extend, int Count) { throw new NotSupportedException(); }
        public void WordRight(bool Extend, int Count) { throw new NotSupportedException(); }
        public void Backspace(int Count) { throw new NotSupportedException(); }
        public void Cancel() { throw new NotSupportedException(); }
        public void DestructiveInsert(string Text) { throw new NotSupportedException(); }
        public void MoveTo(int Line, int Column, bool Extend) { throw new NotSupportedException(); }
        public void MoveToDisplayColumn(int Line, int Column, bool Extend) { throw new NotSupportedException(); }
        public void PageUp(bool Extend, int Count) { throw new NotSupportedException(); }
        public void PageDown(bool Extend, int Count) { throw new NotSupportedException(); }
    }
}
