/*
 * Unit tests of the grid and list controls that need no ffmpeg process: stream ordering and
 * selection, context menus, the metadata tag editor, the dropdown, the custom list box and the web
 * menus. Nested test subclasses reach protected members: context menu builders, the inner
 * DataGridView and OnDrawItem. Streams builds a fixed four-stream fixture (video, two audio,
 * subtitle), so row ids equal stream indexes. Invoke runs one menu entry's handler by its text, as
 * a click would.
 */
using System.Drawing;
using System.Reflection;
using MediaConfig2.Controls.Grids;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;
using Newtonsoft.Json.Linq;
using WinControls.Components;
using WinControls.Controls;
using WinControls.Controls.WebControls;
using static MediaConfig2.Controls.Grids.MetadataGrid;

namespace MediaConfig2.Tests;

public class GridTests
{
    /// <summary>
    /// Exposes the protected menu builders and looks up inner grid columns, which are named by the
    /// numeric value of their Column enum.
    /// </summary>
    private class TestStreamsGrid : StreamsSelectorGrid
    {
        public List<ContextMenuItem> ColumnMenu() => OnColumnContextMenu((int)Column.Selection);
        public List<ContextMenuItem> RowMenu(int id) => OnContextMenu(id);
        public DataGridViewColumn GridColumn(Column column) => _grid.Columns[((int)column).ToString()];
    }

    /// <summary>
    /// Counts popup hook calls by overriding it; Menu installs a one-entry menu through
    /// SetContextMenu and returns the strip the inner grid ends up with.
    /// </summary>
    private class TestMetadataGrid : MetadataGrid
    {
        public int Popups;
        public List<ContextMenuItem> RowMenu(int id) => OnContextMenu(id);
        public ContextMenuStrip Menu()
        {
            SetContextMenu(new List<ToolStripMenuItem> { new ToolStripMenuItem("Edit") });
            return _grid.ContextMenuStrip;
        }
        protected override void OnContextMenuPopup(object sender, EventArgs e) => Popups++;
    }

    private class TestListBox : CustomListBox
    {
        public void Draw(DrawItemEventArgs e) => OnDrawItem(e);
    }

    private static List<MediaStreamData> Streams()
    {
        return MediaDataComponents.GetStreams(JToken.Parse("{\"streams\": [" +
            "{\"index\": 0, \"codec_type\": \"video\", \"codec_name\": \"mpeg4\", \"width\": 160, \"height\": 120}," +
            "{\"index\": 1, \"codec_type\": \"audio\", \"codec_name\": \"aac\", \"channels\": 1, \"sample_rate\": \"44100\"}," +
            "{\"index\": 2, \"codec_type\": \"audio\", \"codec_name\": \"aac\", \"channels\": 1, \"sample_rate\": \"44100\"}," +
            "{\"index\": 3, \"codec_type\": \"subtitle\", \"codec_name\": \"ass\"}]}"));
    }

    private static void Invoke(List<ContextMenuItem> menu, string text)
    {
        // Single throws if the text is missing or repeated, so each call also checks the menu
        // holds that entry once; the sender is null.
        menu.Single(item => item.Text == text).Handler(null, EventArgs.Empty);
    }

    [Fact]
    public void StreamColumnsHoldTheMarkerTheCodecAndTheTarget()
    {
        var grid = new TestStreamsGrid();
        grid.LoadData(Streams());
        // Sets the target codec shown for row 1 without changing its source codec.
        grid.ShowEncoding(1, "ac3");

        Assert.IsType<DataGridViewCheckBoxColumn>(grid.GridColumn(StreamsSelectorGrid.Column.Selection));
        Assert.IsType<DataGridViewImageColumn>(grid.GridColumn(StreamsSelectorGrid.Column.Metadata));
        Assert.Equal("Codec", grid.GridColumn(StreamsSelectorGrid.Column.Codec).HeaderText);
        Assert.Equal("Convert to", grid.GridColumn(StreamsSelectorGrid.Column.ConvertTo).HeaderText);
        Assert.Equal("aac", grid.GetCellValue(1, (int)StreamsSelectorGrid.Column.Codec));
        Assert.Equal("ac3", grid.GetCellValue(1, (int)StreamsSelectorGrid.Column.ConvertTo));
    }

    [Fact]
    public void StreamsMoveOnlyAmongStreamsOfOneType()
    {
        var grid = new TestStreamsGrid();
        grid.LoadData(Streams());

        // Row 1 is the first audio stream and the row above is video, so moving up leaves the
        // order unchanged.
        grid.SetRowSelected(1);
        grid.MoveSelectedStreamUp();
        Assert.Equal(new[] { 0, 1, 2, 3 }, grid.RowIds);

        grid.SetRowSelected(2);
        // Row 2 swaps with row 1, the other audio stream, and the selection follows the moved row.
        grid.MoveSelectedStreamUp();
        Assert.Equal(new[] { 0, 2, 1, 3 }, grid.RowIds);
        Assert.Equal(2, grid.SelectedId);

        grid.SetRowSelected(1);
        // Row 1 is now third and the next row is the subtitle, so moving down does nothing.
        grid.MoveSelectedStreamDown();
        Assert.Equal(new[] { 0, 2, 1, 3 }, grid.RowIds);
        // NewIndex follows the display position, so the swapped rows carry 1 and 2 in their new
        // places.
        Assert.Equal(new[] { 0, 1, 2, 3 }, grid.GetData().Select(s => s.NewIndex));
    }

    [Fact]
    public void ColumnMenuSelectsByTypeAndPublishesTheStreams()
    {
        var grid = new TestStreamsGrid();
        var scope = EventBroker.GenerateScopeId();
        // The scope is set before loading so the grid publishes its changes on this scope only.
        grid.SetScope(scope);
        grid.LoadData(Streams());
        List<StreamsSelectorGrid.GridData> published = null;
        Action<EventArgsBase> onEdited = args => published = (List<StreamsSelectorGrid.GridData>)args.Argument;
        EventBroker.Subscribe(scope, 2, onEdited);

        // Trace: none selected, then rows 1 and 2, then 1, 2 and 3, then the subtitle dropped
        // again, leaving 1 and 2.
        Invoke(grid.ColumnMenu(), "Deselect all");
        Invoke(grid.ColumnMenu(), "Select all audio");
        Invoke(grid.ColumnMenu(), "Select all subtitles");
        Invoke(grid.ColumnMenu(), "Deselect all subtitles");
        EventBroker.Unsubscribe(scope, 2, onEdited);

        Assert.Equal(new[] { 1, 2 }, grid.GetSelectedStreams().Select(s => s.Index));
        // The handler keeps only the last publication, which holds the selection flag of every
        // row, including unselected ones.
        Assert.Equal(new[] { false, true, true, false }, published.Select(s => s.Selected));
        // Only the selected streams count as output positions.
        Assert.Equal(new[] { 0, 1 }, published.Where(s => s.Selected).Select(s => s.NewIndex));
    }

    [Fact]
    public void RowMenuOffersMovesForAudioAndRemoveOnlyWithATarget()
    {
        var grid = new TestStreamsGrid();
        grid.LoadData(Streams());
        grid.ShowEncoding(2, "ac3");

        // The video row gets no move entries; a null Text marks a separator before the moves.
        Assert.Equal(new[] { "Convert", "Edit metadata" }, grid.RowMenu(0).Select(i => i.Text));
        Assert.Equal(new[] { "Convert", "Edit metadata", null, "Move up", "Move down" }, grid.RowMenu(1).Select(i => i.Text));
        // Remove convertion appears only for row 2 because ShowEncoding gave it a target codec.
        Assert.Equal(new[] { "Convert", "Remove convertion", "Edit metadata", null, "Move up", "Move down" }, grid.RowMenu(2).Select(i => i.Text));
    }

    [Fact]
    public void MetadataGridGivesTheTagsAfterEditDeleteAndAdd()
    {
        var grid = new TestMetadataGrid();
        grid.LoadData(new List<EditedMediaTagData>
        {
            new EditedMediaTagData("title", "title", "A"),
            new EditedMediaTagData("language", "language", "eng"),
            new EditedMediaTagData("comment", "comment", "c")
        });

        // The rename keeps OriginalName, so the result still says where TITLE came from.
        grid.SetCellValue(0, (int)Column.Name, "TITLE");
        grid.SetCellValue(0, (int)Column.Value, "B");
        grid.SetRowSelected(1);
        // A deleted tag is left out of GetData entirely rather than returned with a flag.
        Invoke(grid.RowMenu(1), "Delete");
        grid.AddTag(new EditedMediaTagData("NewTag", "NewTag", "x"));
        grid.SetRowSelected(0);
        // Copy takes the value B; the value is then changed to C and Paste puts B back, as the
        // expected list shows.
        Invoke(grid.RowMenu(0), "Copy");
        grid.SetCellValue(0, (int)Column.Value, "C");
        Invoke(grid.RowMenu(0), "Paste");

        var tags = grid.GetData().Select(t => $"{t.OriginalName}>{t.Name}={t.Value}");
        Assert.Equal(new[] { "title>TITLE=B", "comment>comment=c", "NewTag>NewTag=x" }, tags);
        // A paste onto an existing tag leaves its value editable.
        Assert.False(Ui.Find<DataGridView>(grid).Rows[0].Cells[((int)Column.Value).ToString()].ReadOnly);
    }

    [Fact]
    public void DropdownRaisesItsEventForAUsersPickOnly()
    {
        // With AutoSelect on, a user's pick in the inner list raises SelectedIndexChanged.
        var dropdown = new DropdownControl { AutoSelect = true };
        var raised = 0;
        dropdown.SelectedIndexChanged += (_, _) => raised++;

        dropdown.LoadData(new[] { new DropdownControl.SelectorItem("aac", "aac"), new DropdownControl.SelectorItem("ac3", "ac3") });
        dropdown.SetSelected("ac3");
        // A selection set from code raises no event.
        Assert.Equal(0, raised);

        // As the keyboard does: the list's selection changes with no SelectionChangeCommitted.
        Ui.Find<ComboBox>(dropdown).SelectedIndex = 0;
        Assert.Equal((1, "aac"), (raised, (string)dropdown.SelectedItem.Id));
    }

    [Fact]
    public void GridMenuRunsItsPopupHookWhenItOpens()
    {
        var grid = new TestMetadataGrid();
        // The popup hook is attached to the menu strip itself, so opening it by Show is enough to
        // run it.
        var menu = grid.Menu();
        menu.Show(Point.Empty);
        menu.Close();

        // One open runs the hook exactly once, not once per item or on close as well.
        Assert.Equal(1, grid.Popups);
    }

    [Fact]
    public void ListDrawsItsFirstRowEveryTime()
    {
        var list = new TestListBox();
        list.Items.Add("a");
        var painted = new List<int>();
        // The same item is drawn three times on fresh bitmaps, so each draw must paint its own
        // background rather than rely on an earlier one.
        for (var i = 0; i < 3; i++)
        {
            using (var bitmap = new Bitmap(40, 28))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                list.Draw(new DrawItemEventArgs(graphics, SystemFonts.DefaultFont, new Rectangle(0, 0, 40, 28), 0, DrawItemState.None));
                // Pixel (1,1) lies inside the item's 40 by 28 rectangle and reads its background
                // colour.
                painted.Add(bitmap.GetPixel(1, 1).ToArgb());
            }
        }

        Assert.Equal(Enumerable.Repeat(Color.White.ToArgb(), 3), painted);
    }

    [Fact]
    public void EntryListHighlightsTheSelectedEntryOfANewList()
    {
        var combo = new ComboboxControl();
        using (var form = Ui.Show(combo))
        {
            combo.LoadItems(new List<ListBoxItem> { new ListBoxItem(1, "A"), new ListBoxItem(2, "B") });
            // Id 2 is at index 1 of this list.
            combo.SetSelected(2);
            // The popup is opened through its private click handler, and DoEvents lets it show.
            typeof(ComboboxControl).GetMethod("OnPopupClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { null, EventArgs.Empty });
            Application.DoEvents();
            // In the new list id 2 moves to index 0, so the highlight must follow the selected
            // item, not its old index.
            combo.LoadItems(new List<ListBoxItem> { new ListBoxItem(2, "B"), new ListBoxItem(3, "C") });

            var popup = (Control)typeof(ComboboxControl).GetField("_comboBoxPopupControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combo);
            var highlighted = typeof(CustomListBox).GetField("_highlightedIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ui.Find<CustomListBox>(popup));
            ((ToolStripDropDown)typeof(ComboboxControl).GetField("_popup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combo)).Close();
            Assert.Equal(0, highlighted);
            form.Close();
        }
    }

    [Fact]
    public void WebMenusRaiseAClickOnTheirBuiltInEntriesBeforeAnyData()
    {
        var clicked = new List<int>();
        var menu = new NavigationMenuControl();
        var tabs = new WinControls.Controls.WebControls.TabControl();
        // The event argument is an int, so the string sent by the callback must be parsed.
        menu.Click += (_, e) => clicked.Add(e.Argument);
        tabs.Click += (_, e) => clicked.Add(e.Argument);

        // Both controls get a click callback before any data is loaded.
        menu.OnCallbackHandler("click", new object[] { "2" });
        tabs.OnCallbackHandler("click", new object[] { "3" });

        Assert.Equal(new[] { 2, 3 }, clicked);
    }
}
