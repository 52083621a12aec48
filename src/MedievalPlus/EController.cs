/*
 * Declares one static class that has no members and no state.
 */
namespace FunctionMedPlus
{
    public static class EController
    {
    }
}
