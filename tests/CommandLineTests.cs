using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Xunit;

// The stand-in's state is static: one class, so that its tests run one at a time.
public class CommandLineTests
{
    string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    StringWriter output = new StringWriter();

    public CommandLineTests()
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "BrineRexMenu.cuix"), "");
        File.WriteAllText(Path.Combine(folder, "acad.cuix"), "<CustomizationSection><PartialCuiFile>" + folder + "/BrineRexMenu.cuix</PartialCuiFile>"
            + "<Workspace Name='AutoCAD Classic' /><Workspace Name='Drafting' /><DoubleClickAction Name='Block' DxfName='BLOCKREF' /></CustomizationSection>");
        // CustomizationSection swaps the extension of MENUNAME, so folder/acad opens the acad.cuix
        // written above.
        Application.SetSystemVariable("MENUNAME", folder + "/acad");
        // The variables are static and outlive a test, so a workspace made current by an earlier
        // test would otherwise still be current here.
        Application.SetSystemVariable("WSCURRENT", "");
        Application.NetLoad(typeof(QualaTec.BGCommands).Assembly);
        Application.NetLoad(typeof(BgDblClkEdit.BgDblClk).Assembly);
        // Execute and Editor.WriteMessage both write through Console, so output collects every
        // echoed command and message from here on.
        Console.SetOut(output);
    }

    string Cuix()
    {
        return File.ReadAllText(Path.Combine(folder, "acad.cuix"));
    }

    [Fact]
    public void LorbeZaLoadUnloadsTheMenuSetsTheFirstWorkspaceAndRunsTheTermCommand()
    {
        // QPMODE already holds an int, so the typed 1 is parsed as an int rather than stored as
        // text.
        Application.Command("QPMODE 1");
        Application.Command("LorbeZaLoad");
        Assert.Equal("Command: _cuiunload BrineRex\nCommand: _wscurrent AutoCAD Classic\nCommand: _LorbeZaTerm\n", output.ToString());
        Assert.Equal("AutoCAD Classic", Application.GetSystemVariable("WSCURRENT"));
        Assert.Equal(0, Application.GetSystemVariable("QPMODE"));
    }

    [Fact]
    public void QuitAfterLorbeZaLoadRemovesTheMenu()
    {
        Application.Command("LorbeZaLoad");
        Assert.False(Application.Command("QUIT"));
        Assert.DoesNotContain("BrineRexMenu", Cuix());
    }

    [Fact]
    public void LorbeZaUnloadRemovesTheMenu()
    {
        Application.Command("LorbeZaUnload");
        Assert.DoesNotContain("BrineRexMenu", Cuix());
    }

    [Fact]
    public void NothingIsSentOrRemovedWhenTheMenuFileIsMissingAndAWorkspaceIsCurrent()
    {
        File.Delete(Path.Combine(folder, "BrineRexMenu.cuix"));
        Application.Command("WSCURRENT Drafting");
        Application.Command("LorbeZaLoad");
        Application.Command("LorbeZaUnload");
        Application.Command("QUIT");
        Assert.Equal("Command: _LorbeZaTerm\n", output.ToString());
        Assert.Contains("BrineRexMenu", Cuix());
    }

    [Fact]
    public void BgdclkSwitchesOffTheBlockDoubleClickOnceAndReloadsTheMenu()
    {
        Application.Command("bgdclk");
        Application.Command("bgdclk");
        Assert.Equal("wsc =AutoCAD クラシック\nBlockのﾀﾞﾌﾞﾙｸﾘｯｸｲﾍﾞﾝﾄを変更しました。\nCommand: cuiunload acad\nCommand: cuiload acad\nCommand: filedia 1\n", output.ToString());
        Assert.Contains("XXXXXX", Cuix());
        Assert.Equal(1, Application.GetSystemVariable("FILEDIA"));
    }

    [Fact]
    public void BgdclklspSwitchesOffTheBlockDoubleClick()
    {
        // NetLoad stores a LISP function under its bracketed, upper-cased name, so it is typed
        // here with its brackets.
        Application.Command("(bgdclklsp)");
        Assert.Contains("Command: cuiload acad", output.ToString());
        Assert.Contains("XXXXXX", Cuix());
    }
}
