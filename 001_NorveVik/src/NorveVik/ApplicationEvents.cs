/*
 * Hooks AutoCAD's quit sequence so that, as the application begins to quit, the partial menu whose
 * path contains brinerexmenu is detached from the main customization file.
 */
using System;
using System.Collections.Specialized;
using System.IO;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Customization;

namespace QualaTec
{
    public class ApplicationEvents
    {
        public ApplicationEvents()
        {
            Do();
        }

        /// <summary>
        /// Each call adds one more subscription to both static events, so calling it again makes
        /// each handler run once more per quit.
        /// </summary>
        public void Do()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.BeginQuit += this.callback_BeginQuit;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.QuitWillStart += this.callback_QuitWillStart;
        }

        private void callback_BeginQuit(object sender, EventArgs e)
        {
            string sMenuFile = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME");
            CustomizationSection cs = new CustomizationSection(sMenuFile);
            StringCollection sc = cs.PartialCuiFiles;

            foreach (string sCui in sc)
            {
                if (File.Exists(sCui))
                {
                    // The path is lowercased first, so a file named BrineRexMenu.cui still
                    // matches.
                    if (sCui.ToLower().Contains("brinerexmenu"))
                    {
                        // Saves only when removal reports success; the loop stops at the first
                        // existing match either way.
                        if (cs.RemovePartialMenu(sCui, null))
                            cs.Save();
                        break;
                    }
                }
            }
        }

        private void callback_QuitWillStart(object sender, EventArgs e)
        {
        }
    }
}
