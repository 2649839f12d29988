/*
 * Loads a character's model onto a borrowed render stage and drives its Animator by trigger name.
 * HideRender(true) hands the model and stage back, and Init calls it first, so each component
 * holds at most one stage.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Shows a character's 3D model (on an AvatarRender stage) in a UI image and plays its actions.
    /// </summary>
    public class AvatarRenderImage : MonoBehaviour
    {
        public RawImage m_Image;

        private GameObject m_Render;
        private GameObject m_Model;
        private Animator m_Animator;

        public void Init(GameCharacterData data)
        {
            // Releases any earlier model and stage before borrowing new ones, so calling Init
            // again does not keep the old stage.
            HideRender(true);
            CharModelData model = CharModelDataManager.Instance.GetData(data.Data.ModelId);
            m_Render = Singleton<AvatarRenderManager>.Instance.GetRender();
            if (m_Render != null && model != null)
            {
                m_Model = Singleton<AssetManager>.Instance.LoadInstance(model.ModelName, m_Render.transform);
                if (m_Model != null)
                {
                    m_Animator = m_Model.GetComponentInChildren<Animator>();
                }
            }
            // The image is shown even when no stage or model was found.
            m_Image.enabled = true;
        }

        public void TriggerAction(Battle.CharActionType type)
        {
            if (m_Animator != null)
            {
                // The trigger name is the enum member's name, so the Animator controller needs a
                // trigger with exactly that name.
                m_Animator.SetTrigger(type.ToString());
            }
        }

        /// <summary>
        /// Hides the image; with release, also gives the model and its stage back.
        /// </summary>
        public void HideRender(bool release = false)
        {
            m_Image.enabled = false;
            if (release)
            {
                if (m_Model != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_Model);
                }
                // This runs even when m_Render is null, as on the first Init.
                Singleton<AvatarRenderManager>.Instance.ReleaseRender(m_Render);
                m_Model = null;
                m_Animator = null;
                m_Render = null;
            }
        }
    }
}
