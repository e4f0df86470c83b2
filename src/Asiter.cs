using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Asiter
{
    class Asiter
    {
        //the data
        public static Section AssetTree;
        //the program directory
        public static string AppDir;
        //if the save file is read only
        public static bool IsReadOnly;
        //default workder name
        public static string DefaultOwner;

        //program entry point
        public static void Main()
        {
            frmLogo frm_logo = null;
            //find the program directory
            AppDir = Path.GetDirectoryName(Application.ExecutablePath);
            // Paths below are built by string concatenation, so a trailing separator is required.
            if (!AppDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                AppDir += Path.DirectorySeparatorChar;

            //show the logo
            Bitmap logo;
            // A missing or unreadable logo only skips the splash and never stops startup.
            try {
                logo = new Bitmap(AppDir + "logo.png");
            } catch {
                logo = null;
            }
            if (logo != null) {
                frm_logo = new frmLogo(logo);
                frm_logo.Show();
                // Pumps messages so the splash paints before the blocking data load.
                Application.DoEvents();
            }

            //what data file should we use?
            DataReader reader;
            // The XML file takes precedence, and the legacy reader is used only when it is absent.
            if (File.Exists(AppDir + "asiter_data.xml")) {
                reader = new SingleXMLDataReader();
                ((SingleXMLDataReader)reader).Filename = AppDir + "asiter_data.xml";
            } else {
                reader = new LegacyDataReader();
            }

            //load the data
            IsReadOnly = false;
            AssetTree = new Section();
            AssetTree.Name = "Assets";

            // Loading runs before the default is applied, so a root method loaded from data is
            // kept.
            reader.LoadAssets(AssetTree);

            //add in default dep method
            if (AssetTree.Depreciation == null)
            {
                // The default is straight-line with no salvage over a 5 year lifespan.
                AssetTree.Depreciation = new StraightLineDepMethod();
                ((StraightLineDepMethod)AssetTree.Depreciation).SalvageValue = 0;
                ((StraightLineDepMethod)AssetTree.Depreciation).Lifespan = 5;
            }

            //is save file read only?
            try {
                // Writability is probed by creating and deleting a scratch file, and any failure
                // marks the data as read only.
                FileStream fs = File.OpenWrite(AppDir + "test");
                fs.WriteByte(5);
                fs.Close();
                File.Delete(AppDir + "test");
            } catch {
                IsReadOnly = true;
            }

            //close the logo nicely
            if (frm_logo != null) {
                // Keeps the splash visible for half a second more before it closes.
                Thread.Sleep(500);
                frm_logo.Close();
            }
            //open the new form
            frmMain f_main = new frmMain();
            f_main.Show();
            // A hand-made message loop stands in for Application.Run and ends once the main form
            // is destroyed.
            while (f_main.Created)
                Application.DoEvents();
        }
    }
}
