/*
 * The side palette: Refresh lists the drawing's entities by class name.
 */
using Autodesk.AutoCAD.DatabaseServices;
using EllaVio.HelperClasses;
using EllaVio.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EllaVio.Views
{
    public partial class LevelGridView : UserControl
    {
        public LevelGridView()
        {
            InitializeComponent();
            Refresh.Content = EllaVioGV.Translate("Refresh");
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            ObjectIdCollection allids = new ObjectIdCollection();
            List<int> reds = new List<int>(), blues = new List<int>(), greens = new List<int>();
            GeneralUtils.SetAllEntities(ref allids, ref reds, ref blues, ref greens);
            List<EntityData> entities = new List<EntityData>();
            GeneralUtils.SetAcadEntities(allids, ref entities);
            EntityList.ItemsSource = entities;
        }
    }
}
