/*
 * Holds one FX definition per gameplay event, such as power cell and token collection, player
 * hits, jumps, run end and DestroyGPI, for other code to read.
 */
namespace Framework.Core {
    using Framework.FX;

    public class FXManager : Manager<FXManager> {
        public FXDefinition playerPowerCellCollectFX;
        public FXDefinition playerTokenCollectFX;
        public FXDefinition playerBigTokenCollectFX;
        public FXDefinition playerHitFX;
        public FXDefinition playerHitElectricFX;
        public FXDefinition playerJumpFx;
        public FXDefinition playerEndRun;
        public FXDefinition DestroyGPI;
    }
}
