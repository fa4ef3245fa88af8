/*
 * Fetches the muxer list through MediaFileModel.GetMuxers, parses the text result into name and
 * description pairs kept in _data, and shows them in the grid with a record count. Search text
 * reloads the grid, filtered by a case-insensitive substring match on name or description.
 * Clicking a row requests that muxer's details and shows the non-blank lines in the text box.
 * Handlers are attached and the list is fetched only when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MediaConfig2.UiComponents;
using WinControls.Components;
using WinControls.Controls;
using MediaConfig2.Controls.Grids;

namespace MediaConfig2.Controls.Containers
{
    public partial class ViewMuxersControl : BaseControl
    {
        #region Constructor

        public ViewMuxersControl()
        {
            _data = new List<MuxersGrid.GridData>();
            InitializeComponent();
            label1.Text = string.Empty;
            // Set here, so the text box is read-only at run time even though the designer sets it
            // to false.
            richTextBoxControl1.ReadOnly = true;
        }

        #endregion

        #region BaseControl overrides

        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(sender, e);

            searchControl1.SearchFired += OnSearch;
            muxersGrid1.ClickEvent += OnMuxerClick;

            // OnDataLoaded is the callback; it fills _data and then calls Reload.
            MediaFileModel.GetMuxers(OnDataLoaded);
        }

        #endregion

        #region Private methods

        private void OnMuxerClick(object? sender, EventArgsBase e)
        {
            if (muxersGrid1.SelectedItem == null)
            {
                return;
            }

            MediaFileModel.GetMuxerDetails(muxersGrid1.SelectedItem.Name, OnMuxerDetailsLoaded);
        }

        private void OnSearch(object? sender, EventArgs e)
        {
            Reload();
        }

        private void OnDataLoaded(object? sender, ProcessResultData e)
        {
            _data.Clear();
            var lines = Regex.Split((string) e.Result, "\r\n|\r|\n");

            var ind = 0;

            // Header lines are skipped until one contains " --"; entries start on the line after
            // it, and the exception is thrown if no such line exists.
            while (!lines[ind].Contains(" --"))
            {
                ind++;
                if (ind == lines.Length)
                {
                    throw new ApplicationException("Failed to read muxers data.");
                }
            }

            for (var i = ind + 1; i < lines.Length; i++)
            {
                var line = lines[i];
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                // Each entry has flags in its first three characters and a separator at position
                // 3. For example, " E  abc  Some text" gives flags "E", name "abc" and description
                // "Some text".
                const int startInd = 3;

                var formatFlags = line.Substring(0, startInd).Trim();
                var formatData = line.Substring(startInd + 1).Trim();
                var index = formatData.IndexOf(" ");
                var muxerName = formatData.Substring(0, index);
                // Substring(index) keeps the leading spaces between name and description, so Trim
                // is needed.
                var muxerDescription = formatData.Substring(index).Trim();
                _data.Add(new MuxersGrid.GridData(muxerName, muxerDescription));
            }

            Reload();
        }

        private void OnMuxerDetailsLoaded(object? sender, ProcessResultData e)
        {
            richTextBoxControl1.Text = string.Empty;
            var lines = Regex.Split((string) e.Result, "\r\n|\r|\n");

            foreach (var line in lines)
            {
                if (line.Trim().Length > 0)
                {
                    richTextBoxControl1.Text += line + "\r\n";
                }
            }
        }

        private void Reload()
        {
            var searchText = searchControl1.Text.Trim().ToLower();

            // Details are cleared because the selected row may no longer be shown.
            richTextBoxControl1.Text = string.Empty;

            var data = new List<MuxersGrid.GridData>();
            if (string.IsNullOrEmpty(searchText))
            {
                // With no search text, the grid gets the _data list itself rather than a filtered
                // copy.
                data = _data;
            }
            else
            {
                foreach (var dataElement in _data)
                {
                    if (dataElement.Name.ToLower() .IndexOf(searchText) != -1 ||
                        dataElement.Description.ToLower().IndexOf(searchText) != -1)
                    {
                        data.Add(dataElement);
                    }
                }
            }
            
            muxersGrid1.LoadData(data);
            // The count is that of the rows shown after filtering, not the total in _data.
            label1.Text = $"{data.Count} records";
        }

        #endregion
        
        #region Private fields

        private List<MuxersGrid.GridData> _data;

        #endregion
    }
}
