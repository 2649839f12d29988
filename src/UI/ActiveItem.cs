/*
 * Shows one activity as a draggable list entry: its name, an optional icon and a label that
 * appears only while the activity is not open. ActiveItemData pairs the activity with a click
 * callback, and ActiveItem forwards its own click to it. InitItem redraws only when it is handed a
 * different data object.
 */
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ActiveItem : DragItem
    {
        public Text m_UnOpenText;
        public Text m_ActiveName;
        public Image m_ActiveImage;
        public Image m_ActiveIcon;

        private ActiveItemData m_Data;

        public ActiveItemData Data { get { return m_Data; } }

        public override void InitItem(IDragItemData data)
        {
            // The cast throws for any other IDragItemData type. Passing the same data object again
            // skips the redraw.
            ActiveItemData d = (ActiveItemData)data;
            if(m_Data != d)
            {
                m_Data = d;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if(m_Data != null)
            {
                m_UnOpenText.enabled = m_Data.Data.IsOpen ? false : true;
                // When the activity is not open, the label reads HadEnd if it has closed and
                // UnOpen otherwise.
                StringType st = m_Data.Data.IsClose ? StringType.HadEnd : StringType.UnOpen;
                m_UnOpenText.text = GameUtility.GetString(st);
                m_ActiveName.text = m_Data.Data.ActiveName;
                // A null or empty icon name hides the icon image instead of loading a sprite.
                if (string.IsNullOrEmpty(m_Data.Data.ActiveIcon))
                {
                    m_ActiveIcon.enabled = false;
                }
                else
                {
                    m_ActiveIcon.enabled = true;
                    m_ActiveIcon.sprite = SpriteUtility.GetSprite(m_Data.Data.ActiveIcon);
                    m_ActiveIcon.SetNativeSize();
                }
            }
        }

        public void Select(bool isselect)
        {
            // Selection is shown only by swapping the background sprite, which is looked up by
            // name.
            string sprname = isselect ? "Active_SelectActive" : "Active_ActiveBg";
            m_ActiveImage.sprite = SpriteUtility.GetSprite(sprname);
        }

        public void OnClick()
        {
            // Forwards to the data object, which calls the callback it was built with. ActivePanel
            // passes OnActiveClick as that callback.
            m_Data.OnClick();
        }
    }



    public class ActiveItemData:IDragItemData
    {
        private ActiveData m_Data;
        private Callback<ActiveData> m_Callback;

        public ActiveItemData(ActiveData data,Callback<ActiveData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public ActiveData Data { get { return m_Data; } }

        public void OnClick()
        {
            // With no callback, a click does nothing.
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_Data);
            }
        }
    }
}
