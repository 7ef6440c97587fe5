/*
 * Ten named fruit kinds, numbered from zero in declared order, with Apple first.
 */
namespace BananaSplit
{
    //Enumerator for Fruit Types
    public enum FruitType
    {
        Apple,
        Grapefruit,
        Kiwi,
        Pear,
        Orange,
        Watermelon,
        Pineapple,
        Strawberry,
        Lemon,
        Cherry
    }
}
