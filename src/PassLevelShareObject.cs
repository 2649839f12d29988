/*
 * Share object exposing text fields for a UDID and a level, and a raw image.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex.UI;

public class PassLevelShareObject : ShareObject {
    public Text m_UDID;
    public Text m_Level;
    public RawImage m_Image;


    protected override void InitObject()
    {
      
    }
}
