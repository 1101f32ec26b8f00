/*
 * Holds one HUD layout row with positions, sizes, colours and visibility flags for chat, slots,
 * compass, quest text and the pump shine.
 */
namespace ChromeCompany.Sheets {
    public static class Gamehud {
        /// <summary>
        /// Every colour channel and alpha here stays within 0 to 1, and chatY at 182 differs from
        /// slotY at 180 by 2, with both at an x of 30.
        /// </summary>
        public static readonly GamehudRow Hud = new GamehudRow{id="hud",chatX=30,chatY=182,chatAboveSlots=6,chatSize=15,chatLines=5,chatSeconds=12,chatR=0.98f,chatG=0.93f,chatB=0.36f,slotScale=0.7f,terminalScroll=0.3f,terminalNames="FFFFFF",slotR=0.37f,slotG=0.96f,slotB=1,slotAlpha=0.4f,slotCentre=false,slotGap=0,slotX=30,slotY=180,compassTint=true,compassAlpha=0.6f,questX=60,questY=400,questW=360,hideVisor=true,hideArms=true,questSize=16,pumpR=0.25f,pumpG=1,pumpB=0.35f,pumpShine=0.55f,pumpShineWidth=0.25f,pumpShineSpeed=0.5f,verified=false};
        public static readonly GamehudRow[] All = new[]{Hud};
    }
}
