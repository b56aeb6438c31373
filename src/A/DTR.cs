using P31.Meter.LoadScripts;

namespace A
{
    public sealed class DTR : DER
    {
        public override string BW => "Loading";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public LPR Scene;
        public BSR SubScene;
        public float Progress;

        public void Configure(LPR scene, BSR subScene, float progress)
        {
            Scene = scene;
            SubScene = subScene;
            Progress = progress;
        }
    }
}
