namespace A
{
    /// <summary>
    /// A dialog content with the sound, effects and catalogues it uses.
    /// </summary>
    public abstract class BaseDialog : RLR
    {
        public AudioSubsystem soundController;
        public EffectsController effectsController;
        public ResourcesProvider resourcesProvider;
    }
}
