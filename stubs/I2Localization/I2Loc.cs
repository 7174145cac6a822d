// Stand-in for I2 Localization (I2.Loc): src imports the namespace but calls nothing in it; this one empty type makes the namespace exist for those using directives.
namespace I2.Loc
{
    public static class LocalizationManager
    {
    }
}
