/*
 * Defines a generic arithmetic contract, so numeric code can add, compare, square, take roots and
 * absolute values, and exponentiate for any T.
 */
namespace DALMELIO.Core
{
    internal interface IMath<T>
    {
        T Add(T left, T right);
        T Subtract(T left, T right);
        T Multiply(T left, T right);
        T Divide(T left, T right);
        T Sqr(T left);
        T Max(T left, T right);
        T Min(T left, T right);
        T Exp(T left);
        T Sqrt(T left);
        T Abs(T left);
    }
}
