/*
 * Object kinds; the crumpet collision code tests for SugarCube.
 */
namespace BananaSplit
{
    enum ObjectType
    {
        Entrance,
        Exit,
        Banana,
        Trigger,
        SugarCube
    }
}
