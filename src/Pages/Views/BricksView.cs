/*
 * Lays out the items of ItemsSource as a grid of AirportGridCell tiles, Columns tiles per row,
 * each row RowsHeight tall and each column ColumnsWidth wide. Setting RowsHeight rebuilds the row
 * definitions, and setting Columns or ColumnsWidth rebuilds the column definitions. Changing
 * Columns or ColumnsWidth, replacing ItemsSource, or resizing the view rebuilds every cell through
 * FillBricksView. Each item is cast to BrickViewModel, and its Command is handed to the cell built
 * for it. SelectedItem stores the binding context of the view assigned to it and raises
 * ItemSelected when that value changes.
 */
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.ViewModels.Airport;
using IxdaLix.Views;
using System.Collections;

namespace IxdaLix.Pages.Views
{
    public class BricksView : Grid
    {
        /// <summary>
        /// Backing fields for plain CLR properties; each setter applies its change at once, and
        /// zero stands for not yet set.
        /// </summary>
        private int rowsHeight;
        private int columnsWidth;
        private int columns;

        public BricksView()
        { 
            // Every size change clears and recreates all rows and cells.
            SizeChanged += BricksView_SizeChanged;
        }

        public int RowsHeight
        {
            get { return rowsHeight; }
            set
            {
                rowsHeight = value;

                // Only the first row definition is replaced here; FillBricksView adds the rest.
                OnRowsHeightPropertyChanged();
            }
        }

        public int ColumnsWidth
        {
            get { return columnsWidth; }
            set
            {
                columnsWidth = value;

                // Columns and ColumnsWidth share one handler, which waits until both are nonzero,
                // so they can be set in either order.
                OnColumnsPropertyChanged();
            }
        }

        public int Columns
        {
            get { return columns; }
            set
            {
                columns = value;

                OnColumnsPropertyChanged();
            }
        }

        private void OnRowsHeightPropertyChanged()
        {
            if (RowsHeight == default)
                return;

            // apply row height
            RowDefinitions.Clear();

            RowDefinitions.Add(new RowDefinition { Height = RowsHeight });
        }

        private void OnColumnsPropertyChanged()
        {
            // With Columns 3 and ColumnsWidth 120, this builds three 120-unit columns and then
            // refills the cells.
            if(Columns == default || ColumnsWidth == default)
                return;

            // apply columns
            ColumnDefinitions.Clear();

            for (int i = 0; i < Columns; i++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = ColumnsWidth });

            FillBricksView();
        }

        /// <summary>
        /// Defaults to null, and each change rebuilds all cells.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable<object>), typeof(BricksView), default(IEnumerable<object>),
            propertyChanged: OnItemSourcePropertyChanged);

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BricksView).FillBricksView();
        }

        public static BindableProperty BrickCommandProperty =
            BindableProperty.Create("BrickCommand", typeof(Command), typeof(BricksView));

        public Command BrickCommand
        {
            get => (Command)GetValue(BrickCommandProperty);
            set
            {
                SetValue(BrickCommandProperty, value);
            }
        }

        private void BricksView_SizeChanged(object sender, EventArgs e)
        {
            FillBricksView();
        }

        /// <summary>
        /// Clears rows and children, then starts a new row every Columns items; with 7 items and
        /// Columns 3, rows run 0,0,0,1,1,1,2, so three rows are built.
        /// </summary>
        private void FillBricksView()
        {
            // A null source leaves the current rows and children in place.
            if (ItemsSource is null)
                return;

            RowDefinitions.Clear();

            RowDefinitions.Add(new RowDefinition { Height = RowsHeight });

            Children.Clear();

            int row = 0;
            for (int i = 0; i < ItemsSource.Count(); i++)
            {
                // The i != 0 test keeps item 0 in the row added just above the loop.
                if (i % Columns == 0 && i != 0)
                {
                    RowDefinitions.Add(new RowDefinition
                    {
                        Height = RowsHeight
                    });
                    row++;
                }

                var tapGesture = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                    Command = BrickCommand,
                    CommandParameter = ItemsSource.ElementAt(i)
                };

                // The cell binds to the item and takes its Command from the item's BrickViewModel
                // cast.
                var viewCell = new AirportGridCell
                {
                    BindingContext = ItemsSource.ElementAt(i),
                    Command = (ItemsSource.ElementAt(i) as BrickViewModel).Command
                };
                // The column wraps with i % Columns, so item 5 of Columns 3 lands in column 2 of
                // row 1.
                this.AddChild(viewCell, column: i % Columns, row: row);
            }
        }

        /// <summary>
        /// Two-way by default, so a selection made here flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(BricksView),
                                    propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        /// <summary>
        /// Passes -1 as the index, because the selected item carries no position.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BricksView).ItemSelected?.Invoke(bindable, new SelectedItemChangedEventArgs(newValue, -1));
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            // Stores the BindingContext of the assigned View rather than the View itself, so the
            // getter returns the item; any value that is not a View is stored as null.
            set => SetValue(SelectedItemProperty, (value as View)?.BindingContext);
        }
    }
}
