namespace A
{
    using UnityEngine;

    /// <summary>
    /// View of one hero cell: hands the cell data to the hero card (AGA) on the same object. An
    /// empty-slot prefab has no card.
    /// </summary>
    public sealed class JJF : MonoBehaviour, WQF<EJF>
    {
        private EJF _DATA;
        private AGA _CARD;

        public AGA LA
        {
            get
            {
                return _CARD;
            }
        }

        public void WA(EJF c)
        {
            _DATA = c;
            _CARD = GetComponent<AGA>();
            if (_CARD != null)
            {
                _CARD.CJF = c.I;
                if (c.Z != null)
                {
                    _CARD.OJF(c.Z);
                }
            }
            UA();
        }

        /// <summary>
        /// Copies the data's flags to the card again after they changed.
        /// </summary>
        public void UA()
        {
            if (_CARD == null)
            {
                return;
            }
            _CARD.LF = OnPrimaryAction;
            _CARD.TC = OnSecondaryAction;
            _CARD.RJF = _DATA.IA;
            _CARD.YJF = _DATA.EA;
            _CARD.GJF = _DATA.FA;
            _CARD.TJF = _DATA.CA;
            _CARD.SJF = _DATA.GA;
            _CARD.WJF = _DATA.HA;
        }

        private void OnPrimaryAction()
        {
            BOF.I(_DATA.KA, name);
        }

        private void OnSecondaryAction()
        {
            BOF.I(_DATA.AA, name);
        }
    }
}
