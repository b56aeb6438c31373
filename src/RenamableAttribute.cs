/*
 * Declares an empty attribute with no members and default usage rules.
 */
using System;

public class RenamableAttribute : Attribute
{
    
}
