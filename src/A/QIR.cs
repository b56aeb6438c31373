/*
 * Enumerates uint codes from 1000 upward; 1000 to 1011 are consecutive but the last member jumps
 * to 1015, so casting 1012, 1013 or 1014 yields a value with no name, and code walking the numeric
 * range must not assume it is contiguous.
 */
namespace A
{
    public enum QIR : uint
    {
        General_Greek_General = 1000u,
        General_European_P_0 = 1001u,
        General_English_U_S_P_0 = 1002u,
        General_European_P_1 = 1003u,
        General_Greek_Greek = 1004u,
        General_European_P_2 = 1005u,
        General_English_W_B_P_0 = 1006u,
        General_European_P_3 = 1007u,
        General_European_P_4 = 1008u,
        General_English_U_B_P_0 = 1009u,
        General_European_P_5 = 1010u,
        General_European_P_6 = 1011u,
        General_English_P_0 = 1015u
    }
}
