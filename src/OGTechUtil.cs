using System.IO;
using System.Xml.Serialization;

public static class OGTechUtil
{
    /// <summary>
    /// The smallest listed number not below value; past the end of the list, the last one.
    /// </summary>
    public static int RoundUpToNearestNumber(int value, int[] numbers)
    {
        foreach (int number in numbers)
        {
            if (number >= value)
            {
                return number;
            }
        }
        return numbers[numbers.Length - 1];
    }

    public static string ConvertObjectToXmlString(object obj)
    {
        using (var writer = new StringWriter())
        {
            new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            return writer.ToString();
        }
    }
}
