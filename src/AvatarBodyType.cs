/*
 * Avatar body slots; XmlSerializer writes each slot by its Chinese XmlEnum label, not its member
 * name.
 */
using System.Xml.Serialization;

namespace Garvibex
{
    public enum AvatarBodyType
    {
        None = 0,
        [XmlEnum("头发")]
        Avatar_hair,
        [XmlEnum("帽子")]
        Avatar_headwear,
        [XmlEnum("衣服")]
        Avatar_clothes,
        [XmlEnum("腰带")]
        Avatar_waist,
        [XmlEnum("左武器")]
        Avatar_weaponLeft,
        [XmlEnum("右武器")]
        Avatar_weaponRight,
        [XmlEnum("脸")]
        Avatar_face,
        [XmlEnum("皮肤")]
        Avatar_body,
        /// <summary>
        /// Has value 9, one past the last slot; without XmlEnum, XML uses its name.
        /// </summary>
        AvatarBodyTypeCount
    }
}
