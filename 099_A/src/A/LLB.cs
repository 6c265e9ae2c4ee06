/*
 * Integer enum of fifteen named codes from 112 to 254, with the same names and values as UJB.
 */
namespace A
{
    internal enum LLB : int
    {
        A = 112,
        B = 113,
        C = 145,
        D = 146,
        E = 147,
        F = 148,
        G = 149,
        H = 150,
        I = 151,
        J = 152,
        K = 155,
        L = 156,
        M = 157,
        N = 159,
        O = 254
    }
}
