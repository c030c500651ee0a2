// Stands in for AutoCAD's command line: MENUNAME from the argument, both plug-ins loaded,
// and the commands typed on standard input run until QUIT.
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;

class Program
{
    static void Main(string[] args)
    {
        Application.SetSystemVariable("MENUNAME", args[0]);
        Application.NetLoad(typeof(QualaTec.BGCommands).Assembly);
        Application.NetLoad(typeof(BgDblClkEdit.BgDblClk).Assembly);
        // End of input counts as QUIT.
        do
            Console.Write("Command: ");
        while (Application.Command(Console.ReadLine() ?? "QUIT"));
    }
}
