/*
 * Defines the LorbeZaLoad, LorbeZaTerm and LorbeZaUnload commands, which prepare the session by
 * unloading the BrineRex menu group, picking a workspace and installing quit handling, or else
 * detach the brinerexmenu partial CUI. Load sends its steps to the command line through the native
 * acedCmd export, each as a result buffer of text tokens.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Customization;

namespace QualaTec
{
    public class BGCommands
    {
        /// <summary>
        /// Native command-line entry point; it takes the unmanaged pointer of a ResultBuffer whose
        /// values form one command and its arguments.
        /// </summary>
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "acedCmd" )]
        static extern int acedCmd(IntPtr vlist);

        /// <summary>
        /// Holds the ApplicationEvents instance created by each LorbeZaLoad run; each run replaces
        /// it and adds another set of quit subscriptions.
        /// </summary>
        public static ApplicationEvents m_appWatcher;

        [CommandMethod("LorbeZaLoad")]
        public static void bgcuiload()
        {            
            string sMenuFile = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME");
            CustomizationSection cs = new CustomizationSection(sMenuFile);
            StringCollection sc = cs.PartialCuiFiles;

            foreach (string sCui in sc)
            {
                if (File.Exists(sCui))
                {
                    if (sCui.ToLower().Contains("brinerexmenu"))
                    {
                        // Unloads by menu group name BrineRex rather than by file path, and only
                        // once, because of the break.
                        ResultBuffer rb2 = new ResultBuffer();
                        rb2.Add(new TypedValue((int)LispDataType.Text, "_cuiunload"));
                        rb2.Add(new TypedValue((int)LispDataType.Text, "BrineRex"));
                        acedCmd(rb2.UnmanagedObject);
                        break;
                    }
                }
            }

            ResultBuffer rb = new ResultBuffer();

            string sWSCurrent = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("WSCURRENT");
            // An empty WSCURRENT means no workspace is current; the first workspace in the main
            // customization file is then made current, and nothing happens if there are none.
            if (sWSCurrent.Length == 0)
            {
                WorkspaceCollection wsc = cs.Workspaces;
                if (wsc.Count >= 1)
                {
                    rb.Add(new TypedValue((int)LispDataType.Text, "_wscurrent"));
                    rb.Add(new TypedValue((int)LispDataType.Text, wsc[0].Name));

                    acedCmd(rb.UnmanagedObject);
                }
            }

            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("QPMODE", 0);    

            m_appWatcher = new ApplicationEvents();

            // A fresh buffer, so the workspace tokens are not sent again with this command.
            rb = new ResultBuffer();
            rb.Add(new TypedValue((int)LispDataType.Text, "_LorbeZaTerm"));
            acedCmd(rb.UnmanagedObject);
        }

        [CommandMethod("LorbeZaTerm")]
        public static void bgcuiterm()
        {
        }

        [CommandMethod("LorbeZaUnload")]
        public static void bgcuiunload()
        {
            string sMenuFile = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME");
            // Unlike the other lookups, this one appends .cui to MENUNAME, and the match requires
            // the full brinerexmenu.cui file name.
            sMenuFile += ".cui";

            CustomizationSection cs = new CustomizationSection(sMenuFile);
            StringCollection sc = cs.PartialCuiFiles;

            foreach (string sCui in sc)
            {
                if (File.Exists(sCui))
                {
                    if (sCui.ToLower().Contains("brinerexmenu.cui"))
                    {
                        if (cs.RemovePartialMenu(sCui, null))
                            cs.Save();
                        break;
                    }
                }
            }
        }
    }
}
