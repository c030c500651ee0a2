// Stands in for AutoCAD 2014's .NET API, which cannot run here: only what the plug-ins call,
// and in Core.Application a small command line where a user types their commands.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Runtime
{
    public enum LispDataType
    {
        Text = 5005
    }

    public class CommandMethodAttribute : Attribute
    {
        public readonly string GlobalName;

        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }
    }

    // A LISP function is called as (name) at the command line.
    public class LispFunctionAttribute : CommandMethodAttribute
    {
        public LispFunctionAttribute(string globalName)
            : base("(" + globalName + ")")
        {
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TypedValue
    {
        public readonly object Value;

        /// <summary>
        /// The type code is dropped here, while the library's TypedValue keeps it as TypeCode; this
        /// stub's ResultBuffer needs only the value.
        /// </summary>
        public TypedValue(int typeCode, object value)
        {
            Value = value;
        }
    }

    public class ResultBuffer
    {
        List<object> values = new List<object>();

        public void Add(TypedValue value)
        {
            values.Add(value.Value);
        }

        // Only the stand-in's acedCmd reads it: a handle of the values.
        public IntPtr UnmanagedObject
        {
            get { return GCHandle.ToIntPtr(GCHandle.Alloc(values)); }
        }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// Empty here; the library's Point3d is a structure holding X, Y and Z.
    /// </summary>
    public class Point3d
    {
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        /// <summary>
        /// Console.WriteLine ends every message with a line break, which AutoCAD's WriteMessage
        /// does not add.
        /// </summary>
        public void WriteMessage(string message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public readonly EditorInput.Editor Editor = new EditorInput.Editor();

        /// <summary>
        /// The string runs at once and the three flags are ignored, whereas AutoCAD queues it and
        /// runs it only after the current command has ended.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Core.Application.Execute(command);
        }
    }

    public class DocumentCollection
    {
        public readonly Document MdiActiveDocument = new Document();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        delegate int CmdCallback(IntPtr resbuf);

        [DllImport("acad.exe")]
        static extern void setCmdCallback(CmdCallback cmd);

        static readonly CmdCallback acedCmd = Cmd;
        static Dictionary<string, object> variables = new Dictionary<string, object> { { "MENUNAME", "" }, { "WSCURRENT", "" }, { "QPMODE", 1 }, { "FILEDIA", 1 } };
        static Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>();

        public static readonly DocumentCollection DocumentManager = new DocumentCollection();
        public static event EventHandler BeginQuit = delegate { };
        public static event EventHandler QuitWillStart = delegate { };

        static Application()
        {
            setCmdCallback(acedCmd);
        }

        public static object GetSystemVariable(string name)
        {
            return variables[name.ToUpper()];
        }

        public static void SetSystemVariable(string name, object value)
        {
            variables[name.ToUpper()] = value;
        }

        // Loads a plug-in's commands and LISP functions, as NETLOAD does.
        public static void NetLoad(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
                foreach (MethodInfo method in type.GetMethods())
                    foreach (Runtime.CommandMethodAttribute command in method.GetCustomAttributes(typeof(Runtime.CommandMethodAttribute), false))
                        commands[command.GlobalName.ToUpper()] = method;
        }

        // Runs a line typed at the command line; false when it quits AutoCAD.
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 2);
            string name = words[0].TrimStart('_').ToUpper();
            MethodInfo method;
            if (commands.TryGetValue(name, out method))
                method.Invoke(Activator.CreateInstance(method.DeclaringType), new object[method.GetParameters().Length]);
            else if (variables.ContainsKey(name) && words.Length == 1)
                Console.WriteLine(name + " = " + variables[name]);
            else if (variables.ContainsKey(name))
                variables[name] = variables[name] is int ? (object)int.Parse(words[1]) : words[1];
            else if (name == "QUIT")
            {
                BeginQuit(null, EventArgs.Empty);
                QuitWillStart(null, EventArgs.Empty);
                return false;
            }
            else if (name != "CUILOAD" && name != "CUIUNLOAD")
                Console.WriteLine("Unknown command \"" + name + "\".");
            return true;
        }

        // What a plug-in sends is echoed and run as if typed.
        internal static void Execute(string line)
        {
            Console.WriteLine("Command: " + line.TrimEnd());
            Command(line);
        }

        static int Cmd(IntPtr resbuf)
        {
            GCHandle handle = GCHandle.FromIntPtr(resbuf);
            Execute(string.Join(" ", (List<object>)handle.Target));
            handle.Free();
            return 5100; // RTNORM
        }
    }
}

namespace Autodesk.AutoCAD.Customization
{
    public class Workspace
    {
        public string Name;
    }

    public class WorkspaceCollection : List<Workspace>
    {
    }

    public class DoubleClickAction
    {
        internal XElement Element;
        public string Name;

        public string DxfName
        {
            get { return (string)Element.Attribute("DxfName"); }
            set { Element.SetAttributeValue("DxfName", value); }
        }
    }

    public class MenuGroup
    {
        public readonly List<DoubleClickAction> DoubleClickActions = new List<DoubleClickAction>();
    }

    // The customization file is <name without its extension>.cuix, a plain XML of the stand-in's own.
    public class CustomizationSection
    {
        string path;
        XDocument document;

        public readonly StringCollection PartialCuiFiles = new StringCollection();
        public readonly WorkspaceCollection Workspaces = new WorkspaceCollection();
        public readonly MenuGroup MenuGroup = new MenuGroup();

        public CustomizationSection(string menuFileName)
        {
            path = Path.ChangeExtension(menuFileName, ".cuix");
            document = XDocument.Load(path);
            foreach (XElement e in document.Root.Elements("PartialCuiFile"))
                PartialCuiFiles.Add(e.Value);
            foreach (XElement e in document.Root.Elements("Workspace"))
                Workspaces.Add(new Workspace { Name = (string)e.Attribute("Name") });
            foreach (XElement e in document.Root.Elements("DoubleClickAction"))
                MenuGroup.DoubleClickActions.Add(new DoubleClickAction { Element = e, Name = (string)e.Attribute("Name") });
        }

        public string CUIFileBaseName
        {
            get { return Path.GetFileNameWithoutExtension(path); }
        }

        public bool RemovePartialMenu(string fileName, CustomizationSection parentSection)
        {
            foreach (XElement e in document.Root.Elements("PartialCuiFile"))
                if (e.Value == fileName)
                {
                    e.Remove();
                    return true;
                }
            return false;
        }

        public void Save()
        {
            document.Save(path);
        }
    }
}
