/*
 * Renders an IComposable's Description entries as a grid with one row per entry, the name in
 * column 0 and the value in column 1; an empty Description yields a grid with no rows.
 */
using System.Windows.Controls;
using MEFEditor.Globals;
using System.Windows.Media;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows;

namespace MEFEditor.Drawing
{
    /// <summary>
    /// Description will be a grid with two column. First column contains names of properties and second one its values
    /// </summary>
    class DrawDescription : Grid
    {
        private IComposable _composable;
        public DrawDescription(IComposable composable)
        {
            _composable = composable;
            ShowGridLines = true;
            Background = Brushes.LightGreen;

            var nameColumn = new ColumnDefinition();
            var valueColumn = new ColumnDefinition();

            ColumnDefinitions.Add(nameColumn);
            ColumnDefinitions.Add(valueColumn);

            // A single Thickness instance is shared by every cell.
            var margin = new Thickness(5);

            foreach (var desc in _composable.Description)
            {
                // The row is added before its cells, so the new row's index is Count - 1; for the
                // third entry Count is 3 and both cells go to row 2.
                var rowDef = new RowDefinition();
                RowDefinitions.Add(rowDef);

                var name = new TextBlock();
                name.Margin = margin;
                var value = new TextBlock();
                value.Margin = margin;

                name.Text = desc.Name;
                value.Text = desc.Value;

                int actualRow = RowDefinitions.Count - 1;

                Grid.SetColumn(name, 0);
                Grid.SetRow(name, actualRow);

                Grid.SetColumn(value, 1);
                Grid.SetRow(value, actualRow);

                Children.Add(name);
                Children.Add(value);
            }
        }
    }
}
