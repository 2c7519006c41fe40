/*
 * A form field that sends "-" in place of a null or empty value.
 */
using UnityEngine.Networking;

public class MultipartFormDataSectionX : MultipartFormDataSection
{
    public MultipartFormDataSectionX(string name, string value): base(name, (string.IsNullOrEmpty(value)) ? "-" : value)
    {
    }
}
