using System.Linq;
using System.Reflection;

public static class OGKeyUtil
{
    /// <summary>
    /// Every OGKey field as "Name = value", one a line.
    /// </summary>
    public static string PrintOGKey()
    {
        return string.Join("\n", typeof(OGKey).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(field => field.Name + " = " + field.GetValue(null)));
    }
}
