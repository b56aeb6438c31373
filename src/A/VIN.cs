/*
 * Delegate taking an EHV connection and an error given as a string.
 */
namespace A
{
    public delegate void VIN(EHV connection, string error);
}
