/*
 * Avatar part kinds; in XML, the three non-None kinds use Chinese XmlEnum labels.
 */
using System.Xml.Serialization;

namespace Garvibex
{
    public enum AvatarObjectType
    {
        None = 0,
        [XmlEnum("纹理")]
        Avatar_Texture,
        [XmlEnum("挂载物")]
        Avatar_AddObject,
        [XmlEnum("模型")]
        Avatar_Model
    }
}
