using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ImageGear.ART.XML  {
/// <summary>
/// What every mark stores: its ImGearARTMarkType value, visibility and user data.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ARTXMLStorage.xsd")]
public class ImGearARTMarkXML {

    public int Type;

    [DefaultValueAttribute(true)]
    public bool Visible = true;

    public string UserData;

    [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
    public ImGearARTUserDataDictionaryItemXML[] UserDataAttributes;
}
}
