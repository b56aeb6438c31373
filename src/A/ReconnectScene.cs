/*
 * Drives the reconnect screen: GMA binds and shows the view, QMA hides it, and Continue leads on
 * to the next screen. While Status is LTA.Z, Continue is held back through pendingContinue and run
 * again when YMA is called. If the onboarding check fails, three character assets are loaded
 * first. Either way, OnCharactersReady then opens the next screen, which it picks by whether
 * flow.PFJ is null.
 */
using System;
using System.Collections;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace A
{
    // Scene in which the user reconnects to the game's server.
    public sealed class ReconnectScene : XTA
    {
        #region Editor

        [SerializeField, UsedImplicitly] private GGF IG;

        #endregion

        #region Dependency injection

        [SXF] private OWA assets;
        [SXF] private ALA game;
        [SXF] private CTF flow;
        [SXF] private ServerConnection server;

        #endregion

        #region Interface

        /// <summary>
        /// Passed on to the view when the scene is shown.
        /// </summary>
        public bool ED;

        public override string LA
        {
            get { return "Reconnect"; }
        }

        public override GameObject XMA
        {
            get { return IG.gameObject; }
        }

        public override bool LMA
        {
            get { return true; }
        }

        public override bool ZMA
        {
            get { return true; }
        }

        public override void GMA()
        {
            NHF(ref IG);
            // ED is read only here when the scene is shown, so it must be set before GMA runs to
            // reach the view.
            IG.IA(this, ED);
            IG.gameObject.SetActive(true);
            WW.AWF();
            StartCoroutine(assets.UF());
            // This is cleared on each showing, so a Continue held back from an earlier showing is
            // not replayed by YMA.
            pendingContinue = false;
        }

        public override void QMA()
        {
            IG.gameObject.SetActive(false);
        }

        public override void YMA()
        {
            if (pendingContinue)
            {
                Continue();
            }
        }


        public void Proceed()
        {
            this.I(OpenNextScreen);
        }

        public void Continue()
        {
            // The call is only remembered here; YMA calls Continue again, which goes ahead once
            // Status is no longer LTA.Z.
            if (Status == LTA.Z)
            {
                pendingContinue = true;
                return;
            }

            var onNoTutorial = new Action(OnCharactersReady);

            // When this returns true, the character preload is skipped.
            if (game.RXF.PA.IA(TutorialType.Onboarding))
            {
                onNoTutorial();
            }
            else
            {
                StartCoroutine(PreloadCharacters(onNoTutorial));
            }
        }

        private IEnumerator PreloadCharacters(Action onLoaded)
        {
            var loader = assets.VA.FA;
            // The three loads are yielded in turn, and onLoaded runs only after the last one.
            yield return loader.EA("villain_main");
            yield return loader.EA("thug_assassin");
            yield return loader.EA("ratman_scout");
            onLoaded.I();
        }

        public string GetServerText()
        {
            return server.WJJ;
        }

        #endregion

        #region Private

        private void OpenNextScreen()
        {
            if (flow.PFJ == null)
            {
                WW.PYF();
            }
            else
            {
                flow.YIJ();
            }
        }

        private void OnCharactersReady()
        {
            Proceed();
            game.VisibleProgress.RA();
        }

        /// <summary>
        /// This is set by Continue while Status is LTA.Z, and is read and acted on by YMA.
        /// </summary>
        private bool pendingContinue;

        #endregion
    }
}
