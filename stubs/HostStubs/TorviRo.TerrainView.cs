// Stand-in for the licence server's client class (TorviRo.XDATAo1.TerrainView). There is no
// licence server here, so every check refuses: no licence is valid, the dialog is cancelled and
// nothing is sent. Not the licence client's code.
using System.Threading.Tasks;

namespace TorviRo.XDATAo1
{
    public class TerrainView
    {
        private readonly string _product;

        public TerrainView(string arcId, string userId, string product) { _product = product; }

        public Task<bool> IsTerraineXAsync() => Task.FromResult(false);
        public bool IsQuazi() => false;
        public string RetX() => "No licence server: " + _product + " is not licensed.";
        public bool? ShowDialog() => false;
        public string Barried() => "";
        public string LicMessage() => "";
        public string GetCurrentVersion() => CurrentVersion(_product);
        public static string CurrentVersion(string product) => product;
        public void Pingal(int commandCount, string email, string version, string product) { }
    }
}
