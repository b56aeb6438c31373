/*
 * Declares an empty attribute that marks its targets as implicitly used.
 */
using System;

namespace A {

[JetBrains.Annotations.MeansImplicitUse]
public sealed class PUF : Attribute {
}

}
