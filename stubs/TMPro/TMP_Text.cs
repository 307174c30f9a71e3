// Stand-in for TextMeshPro's TMP_Text, written from what src/ calls: a label that keeps its text.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }
}
