/// AutoCAD2014 .NET API サンプル。
/// ダブルクリックのイベントを変更する。
/// AutoCAD に複数ある編集モードにおいての数か所のダブルクリックイベントについては考慮していない。
/// 
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;


using ADB = Autodesk.AutoCAD.DatabaseServices;
using AcGe = Autodesk.AutoCAD.Geometry;

namespace BgDblClkEdit
{
    public class BgDblClk
    {
        //編集モードの状態によって複数のダブルクリックDXFNameがある。
        [CommandMethod("bgdclk")]
        public void bgdclk()
        {
            // The value read here is replaced on the next line, so the message later always shows
            // the fixed workspace name, not the current one.
            String WSNOW = (String)AcAp.GetSystemVariable("WSCURRENT");
            WSNOW = "AutoCAD クラシック";
            Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
            string pszMenuName = (String)AcAp.GetSystemVariable("MENUNAME");
            // Opens the main customization file named by MENUNAME; edits apply to this in-memory
            // copy until Save.
            CustomizationSection theCUIx = new CustomizationSection(pszMenuName);  
            DoubleClickAction dblc = null;
            // Stops at the first action whose DxfName is BLOCKREF, so later matches stay
            // unchanged.
            foreach (DoubleClickAction dblca in theCUIx.MenuGroup.DoubleClickActions)
            {
                if (dblca.DxfName.Equals("BLOCKREF"))    //これが無いといつまでたってもなくならない。
                {
                    dblc = dblca;
                    break;
                }
            }
            // With no match, nothing is renamed, saved or reloaded.
            if (dblc != null)
            {
                ed.WriteMessage("wsc =" + WSNOW);
                // A DxfName that matches no entity type detaches this action from block
                // references.
                dblc.DxfName = "XXXXXX"; //ダブルクリックイベント消える
                theCUIx.MenuGroup.DoubleClickActions.Contains(dblc);
                ed.WriteMessage(dblc.Name + "のﾀﾞﾌﾞﾙｸﾘｯｸｲﾍﾞﾝﾄを変更しました。");

                //ブロックリファレンスのダブルイベントを変更しCUIファイルを保存する。5つあるBLOCKREFのDOUBLECLICKのうち変更できるのはひとつ
                theCUIx.Save();    //修正したCUIファイルをセーブする。 

                // FILEDIA is kept and set to 0 so that cuiunload and cuiload read the file name
                // from the command line, not a dialog.
                object SAVFILEDIA = AcAp.GetSystemVariable("FILEDIA");
                string cfn = theCUIx.CUIFileBaseName;
                AcAp.SetSystemVariable("FILEDIA", 0);
                // Queued commands run after this method returns, in this order; the trailing space
                // ends each input.
                AcAp.DocumentManager.MdiActiveDocument.SendStringToExecute("cuiunload " + cfn + " ", false, true, false);
                AcAp.DocumentManager.MdiActiveDocument.SendStringToExecute("cuiload " + cfn + " ", false, true, false);
                AcAp.DocumentManager.MdiActiveDocument.SendStringToExecute("filedia " + SAVFILEDIA +" ", false, true, false);
            }
        }

        [LispFunction("bgdclklsp")]
        public void bgdclklsp(ADB.ResultBuffer args)
        {
            // The LISP arguments are ignored.
            bgdclk();
        }
    }
}
