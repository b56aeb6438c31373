/*
 * Holds a string given at construction and returns it unchanged from ToString.
 */
using System.Runtime;
using UnityEngine;

namespace GameServices {
    public sealed class TextIdentifier {
        readonly string text; 
        public TextIdentifier(string value) { text = value; }

        public override string ToString() { return text; }
    }
}
