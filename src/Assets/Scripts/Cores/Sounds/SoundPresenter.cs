using Assets.Scripts.Cores.Resources;

namespace Assets.Scripts.Cores.Sounds
{
    /// <summary>
    /// Base of the sound scripts: Fetch asks the SoundManager to have the category's sounds ready
    /// and then calls Generate, which instantiates this presenter's sound objects.
    /// </summary>
    public abstract class SoundPresenter : Presenter
    {
        protected SoundManager mSoundManager;
        protected ResourceManager mResourceManager;

        protected override void Awake()
        {
            base.Awake();
            mSoundManager = Core.Presenter.Get<SoundManager>();
            mResourceManager = Core.Presenter.Get<ResourceManager>();
        }

        protected void Fetch(eSoundCategory category)
        {
            if (mSoundManager != null)
                mSoundManager.Fetch(category, this);
        }

        public abstract void Generate();

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (mSoundManager != null)
                mSoundManager.Release(this);
        }
    }
}
