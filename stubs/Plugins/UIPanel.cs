// Stand-in of NGUI's UIPanel: a panel component, held by the dialogs; no member of it is called.
using UnityEngine;

public partial class UIPanel : MonoBehaviour
{
}
