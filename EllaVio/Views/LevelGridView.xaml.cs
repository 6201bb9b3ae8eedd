/*
 * The side palette: Refresh lists the drawing's entities by class name; Isolate, Hide and Show act
 * on the selected rows and Show All on the whole drawing, as IFCout_AS's EntityView does.
 */
using Autodesk.AutoCAD.DatabaseServices;
using EllaVio.HelperClasses;
using EllaVio.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EllaVio.Views
{
    public partial class LevelGridView : UserControl
    {
        /// <summary>
        /// The captions go through Translate, so they appear in the language loaded when the
        /// palette is built.
        /// </summary>
        public LevelGridView()
        {
            InitializeComponent();
            Refresh.Content = EllaVioGV.Translate("Refresh");
            Isolate.Content = EllaVioGV.Translate("Isolate");
            Hide.Content = EllaVioGV.Translate("Hide");
            Show.Content = EllaVioGV.Translate("Show");
            ShowAll.Content = EllaVioGV.Translate("Show All");
        }

        /// <summary>
        /// Gives the EID of every selected row, in selection order; with no row selected the
        /// collection is empty and the buttons change nothing.
        /// </summary>
        private ObjectIdCollection SelectedIds()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            ids.AddRange(EntityList.SelectedItems.Cast<EntityData>().Select(d => d.EID));
            return ids;
        }

        /// <summary>
        /// The palette works outside a command, so the drawing is locked while its entities change;
        /// with no active document nothing happens.
        /// </summary>
        private static void Change(System.Action change)
        {
            try
            {
                // The lock is released only when the using block ends, after the database refresh,
                // so the refresh also runs under it.
                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    change();
                    GeneralUtils.RefreshDB();
                }
            }
            catch
            {
            }
        }

        private void Isolate_Click(object sender, RoutedEventArgs e)
        {
            // The ids are read before Change, so the lambda works on the selection as it was at
            // the moment of the click.
            ObjectIdCollection ids = SelectedIds();
            // Hiding everything first and then showing the selection leaves only the selected
            // entities visible; the reverse order would hide them as well.
            Change(() => { GeneralUtils.ShowAll(false); GeneralUtils.ShowElements(ids, true); });
        }

        private void Hide_Click(object sender, RoutedEventArgs e)
        {
            ObjectIdCollection ids = SelectedIds();
            Change(() => GeneralUtils.ShowElements(ids, false));
        }

        private void Show_Click(object sender, RoutedEventArgs e)
        {
            ObjectIdCollection ids = SelectedIds();
            Change(() => GeneralUtils.ShowElements(ids, true));
        }

        private void ShowAll_Click(object sender, RoutedEventArgs e)
        {
            Change(() => GeneralUtils.ShowAll(true));
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            ObjectIdCollection allids = new ObjectIdCollection();
            List<int> reds = new List<int>(), blues = new List<int>(), greens = new List<int>();
            // SetAllEntities fills allids with the drawing's entities, and SetAcadEntities then
            // builds one row per entity from those ids.
            GeneralUtils.SetAllEntities(ref allids, ref reds, ref blues, ref greens);
            List<EntityData> entities = new List<EntityData>();
            GeneralUtils.SetAcadEntities(allids, ref entities);
            // Assigning a new list replaces every row, so any selection made before the refresh is
            // lost.
            EntityList.ItemsSource = entities;
        }
    }
}
