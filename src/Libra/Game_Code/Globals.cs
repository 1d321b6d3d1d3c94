/*
 * Names of the game's own files that the engine's menu state loads: its background music, the
 * background texture and the banner.
 */
namespace Libra.Game_Code
{
    public class Globals
    {
        public static string strSound_Background_music = "data/another_dimension_30_loop_A2Loop-1.wma";
        public static string strbmpBackground_texture = "InvadiansImages/spaceBackdropDarkened.png";
        public static string strbmpMenu_State_Banner = "InvadiansImages/InvadingPhase1SILVTEXT.png";
    }
}
