/*
 * Tests the shell's find and replace code. It covers the line engine over a string, regex
 * translation in PatternBuilder, file search and replace through FileItem and SearchResults, the
 * folder walk of FileSearchProvider, and the FindReplaceUtils helpers. Find supplies the search
 * parameters and is also the folder set. Editor plays an open document window that is its own view
 * control and search target, so an open file can be told apart from a file read from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Devart.Shell;
using Devart.Shell.Utils;
using Xunit;

namespace Devart.Tests.Shell {

  // The find dialog's parameters; nothing in the program implements them.
  class Find : IFindReplaceParameters, IFolderSet {
    public string Pattern { get; set; }
    public string ReplacePattern { get; set; }
    public FindReplaceOptions Options { get; set; }
    public FindReplacePattern PatternType { get; set; }
    public bool CancelRequested => false;
    public string FileMask { get; set; }
    public string Folders { get; set; }
    /// <summary>
    /// Returns this object, so the Folders and FileMask set here are what the file search walks.
    /// </summary>
    public IFolderSet CurrentFolderSet => this;
    public event EventHandler<FindReplaceParametersChangedEventArgs> Changed { add { } remove { } }
  }

  // An open editor: its window, its view control and the search target it hands out.
  class Editor : IDocumentWindow, IDocumentViewControl, ITextSearchProvider {
    /// <summary>
    /// The view's Control is this object, which ties the document view to the editor's search
    /// target.
    /// </summary>
    public Editor() { ActiveView = new DocumentView("Text", "Text", null, null, 0) { Control = this }; }
    public IDocumentView ActiveView { get; }
    public IDocument Document { get; set; }
    public ITextSearchProvider SearchTarget => this;
    public ITextSearchProvider NextTarget => null;
    public int ItemCount => 1;
    public string Caption => "";
    public string HelpContext { get; set; }
    public bool Modified => false;
    public bool HasDataToSerialize => false;
    public event EventHandler Changed { add { } remove { } }
    public void Activate() { }
    public void OpenView(IDocumentView view) { }
    public void OnDocumentStateChanged() { }
    public void ShowNoActivate() { }
    public void SaveToXml(XmlWriter writer, bool saveCopy) { }
    public void LoadFromXml(XmlReader reader) { }
    public void Dispose() { }
  }

  [Collection("Shell")]
  public class FindTextTests {
    static readonly string NL = Environment.NewLine;

    static Find Regex(string pattern, string replace = null) =>
      new Find { Pattern = pattern, ReplacePattern = replace, PatternType = FindReplacePattern.RegularExpressions };

    static IList<TextSpan> FindAll(string text, Find find) =>
      new FindTextByLinesEngine(new StringByLinesProvider(text), find).FindAll();

    static string ReplaceAll(string line, Find find) {
      var lines = new StringByLinesProvider(line);
      var engine = new FindTextByLinesEngine(lines, find);
      // Find and Replace alternate until an empty span comes back; only the provider's first line
      // is returned.
      for (var span = engine.Find(); !span.IsEmpty; span = engine.Find())
        engine.Replace(span);
      return lines[0];
    }

    internal static string TempDir() {
      string dir = Path.Combine(Path.GetTempPath(), "devart-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      return dir;
    }

    [Fact]
    public void LineEngineFindsTextAndRegexOncePerMatchAndReplaces() {
      Assert.Equal(new[] { new TextSpan(0, 0, 6, 0), new TextSpan(2, 1, 8, 1) }, FindAll("Select a\nx select", new Find { Pattern = "select" }));
      Assert.Single(FindAll("Select a\nx select", new Find { Pattern = "select", Options = FindReplaceOptions.MatchCase }));
      Assert.Empty(FindAll("selection", new Find { Pattern = "select", Options = FindReplaceOptions.WholeWordsOnly }));
      // Matches do not overlap: in "aaaa" the pattern "aa" is found at columns 0-2 and 2-4, so
      // replacing each with "b" gives "bb".
      Assert.Equal(new[] { new TextSpan(0, 0, 2, 0), new TextSpan(2, 0, 4, 0) }, FindAll("aaaa", new Find { Pattern = "aa" }));
      Assert.Equal("bb", ReplaceAll("aaaa", new Find { Pattern = "aa", ReplacePattern = "b" }));

      Assert.Equal(new[] { new TextSpan(4, 0, 7, 0) }, FindAll("abc 123 d", Regex("[0-9]+")));
      // ^a anchors at the line start, so only the first of the three a's is replaced.
      Assert.Equal("baa", ReplaceAll("aaa", Regex("^a", "b")));
      Assert.Equal(2, FindAll("tab1 tab22", new Find { Pattern = "tab#", PatternType = FindReplacePattern.WildCards }).Count);
    }

    [Fact]
    public void RegexSyntaxKeepsClassesAndTaggedGroups() {
      int tags;
      Assert.Equal(@"\d+\s\w", PatternBuilder.MakeRegexPattern(@"\d+\s\w", out tags));
      // Braces become capture groups and are counted in tags; :z, :b and :i expand to the digit,
      // blank and identifier classes shown.
      Assert.Equal("([a-z]+)=([a-z]+)", PatternBuilder.MakeRegexPattern("{[a-z]+}={[a-z]+}", out tags));
      Assert.Equal(2, tags);
      Assert.Equal(@"[0-9]+(?:\x20|\t)[a-zA-Z_$][a-zA-Z0-9_$]*", PatternBuilder.MakeRegexPattern(":z:b:i", out tags));
      // \1 and \2 become ${1} and ${2}, while \3 is dropped because only two groups were tagged.
      Assert.Equal("${2}=${1}", PatternBuilder.MakeReplacePattern(@"\2=\1\3", 2));
      // Each alternative gets its own word boundaries, so a and b are each matched as whole words.
      Assert.Equal(@"\ba\b|\bb\b", PatternBuilder.EncloseByWholeWord("a|b"));

      Assert.Equal(new[] { new TextSpan(4, 0, 7, 0) }, FindAll("abc 123 d", Regex(@"\d+")));
      Assert.Equal("value=key", ReplaceAll("key=value", Regex("{[a-z]+}={[a-z]+}", @"\2=\1")));
    }

    [Fact]
    public void FileItemFindsListsAndReplacesInAFileOnDisk() {
      ShellServices.EnsureServices();
      string path = Path.Combine(TempDir(), "a.sql");
      File.WriteAllText(path, "select 1\nfrom t\nselect 2\n");
      var find = new Find { Pattern = "select", ReplacePattern = "SELECT" };
      using (var item = new FileItem(path, 0)) {
        // Find locates the first of the two select lines, FindNext the second, and a third call
        // reports no more.
        Assert.True(item.Find(find));
        Assert.True(item.FindNext());
        Assert.False(item.FindNext());
      }

      // ProcessedItemsCount feeds "Total files searched"; each result line is the path, the
      // one-based line number in brackets and the line text.
      var results = new SearchResults(FindReplaceOptions.None) { ProcessedItemsCount = 3 };
      Assert.True(new FileItem(path, 0).FindAll(find, results));
      Assert.Equal(path + " (1):select 1" + NL + path + " (3):select 2" + NL
        + "Matches found: 2     Matching files: 1     Total files searched: 3", results.ToString());
      // FileNamesOnly lists the path once however many matches it has.
      var names = new SearchResults(FindReplaceOptions.FileNamesOnly);
      new FileItem(path, 0).FindAll(find, names);
      Assert.Equal(path + NL + "Matches found: 2     Matching files: 1     Total files searched: 0", names.ToString());

      Assert.Equal(2, new FileItem(path, 0).ReplaceAll(find, new SearchResults(FindReplaceOptions.None)));
      // The rewritten file joins lines with Environment.NewLine and has lost its trailing newline.
      Assert.Equal("SELECT 1" + NL + "from t" + NL + "SELECT 2", File.ReadAllText(path));
      Directory.Delete(Path.GetDirectoryName(path), true);
    }

    [Fact]
    public void FileSearchWalksFoldersByMaskAndHandsOnOpenEditors() {
      ShellServices.EnsureServices();
      string dir = TempDir();
      Directory.CreateDirectory(Path.Combine(dir, "sub"));
      foreach (string name in new[] { "a.sql", "b.sql", "c.txt", Path.Combine("sub", "d.sql") })
        File.WriteAllText(Path.Combine(dir, name), "x");
      var find = new Find { FileMask = "*.sql", Folders = dir, Options = FindReplaceOptions.SubFolders };
      // Collects every target the provider hands out, by file name for files on disk and as
      // "editor" otherwise, sorted so the walk's order does not matter.
      Func<List<string>> walk = () => {
        var provider = new FileSearchProvider(find);
        var found = new List<string>();
        for (var target = provider.SearchTarget; target != null; target = provider.NextTarget)
          found.Add(target is FileItem ? ((FileItem)target).Name : "editor");
        found.Sort();
        return found;
      };
      // c.txt fails the *.sql mask, while d.sql is reached because SubFolders is set.
      Assert.Equal(new[] { "a.sql", "b.sql", "d.sql" }, ShellServices.OnUi(walk));

      var documents = (DocumentService)ServiceManager.Documents;
      var factory = Guid.NewGuid();
      documents.RegisterEditorFactory(factory, (m, v, d, h, i, n) => new Document(h, i, v) { FileName = m, Window = new Editor() });
      IDocument open = documents.CreateDocument(Path.Combine(dir, "b.sql"), "Text", factory, false, null, null, null);
      try {
        // With b.sql open, the walk hands out the open editor in place of the file on disk.
        Assert.Equal(new[] { "a.sql", "d.sql", "editor" }, ShellServices.OnUi(walk));
      } finally {
        documents.CloseDocuments(new[] { open }, SaveOptions.DontSave);
        Directory.Delete(dir, true);
      }
    }

    [Fact]
    public void FindReplaceUtilsFindsAndReplacesInTextAndFiles() {
      string text = "one two" + NL + "two three" + NL + "four";
      var find = new Find { Pattern = "two" };
      var utils = new FindReplaceUtils(find, text);
      // Each GetFirst call moves on to the next match, and null marks the end.
      Assert.Equal(new TextSpan(4, 0, 7, 0), utils.GetFirst().TextSpan);
      Assert.Equal(new TextSpan(0, 1, 3, 1), utils.GetFirst().TextSpan);
      Assert.Null(utils.GetFirst());

      // Backwards the last match comes first, each span on its own line.
      var backwards = new FindReplaceUtils("beta", FindReplaceOptions.SearchBackwards, null, "alpha beta" + NL + "beta gamma" + NL + "delta beta");
      Assert.Equal(new TextSpan(6, 2, 10, 2), backwards.GetFirst().TextSpan);
      Assert.Equal(new TextSpan(0, 1, 4, 1), backwards.GetFirst().TextSpan);
      Assert.Equal(new TextSpan(6, 0, 10, 0), backwards.GetFirst().TextSpan);

      var entries = new List<ISearchResult>();
      new FindReplaceUtils(find, text).GetAllEntries(null, entries);
      Assert.Equal(new[] { "one two", "two three" }, entries.Select(e => e.MatchTextLine));
      // An empty match at a line's end lists that line once and goes on.
      var lineEnds = new List<ISearchResult>();
      var lineEnd = new System.Text.RegularExpressions.Regex("$", System.Text.RegularExpressions.RegexOptions.Multiline);
      new FindReplaceUtils("$", FindReplaceOptions.None, lineEnd, "a" + NL + NL + "b").GetAllEntries(null, lineEnds);
      Assert.Equal(new[] { "a", "", "b" }, lineEnds.Select(e => e.MatchTextLine));

      var replace = new FindReplaceUtils(find, text);
      var replaced = new List<ISearchResult>();
      Assert.Equal(2, replace.ReplaceAll("2", replaced));
      Assert.Equal("one 2" + NL + "2 three" + NL + "four", replace.Text);
      // Top is the zero-based line of each replacement, 0 and 1 here.
      Assert.Equal(new[] { 0, 1 }, replaced.Select(r => r.TextSpan.Top));

      var changes = new Dictionary<TextSpan, string> { { new TextSpan(4, 0, 7, 0), "2" }, { new TextSpan(0, 1, 3, 1), "2" } };
      Assert.Equal("one 2" + NL + "2 three" + NL + "four", FindReplaceUtils.ReplaceInString(text, changes).ToString());

      string path = Path.Combine(TempDir(), "a.sql");
      File.WriteAllText(path, "keep" + NL + "drop" + NL + "one two");
      // The span covering "drop" is replaced with an empty string, which leaves an empty line
      // rather than removing it.
      FindReplaceUtils.ReplaceInFile(path,
        new List<ITextAddress> { new TextAddress(path, new TextSpan(0, 1, 4, 1), 0, 0), new TextAddress(path, new TextSpan(4, 2, 7, 2), 0, 0) },
        new List<string> { "", "2" }, 0, 2);
      Assert.Equal("keep" + NL + NL + "one 2", File.ReadAllText(path));
      Directory.Delete(Path.GetDirectoryName(path), true);
    }
  }
}
