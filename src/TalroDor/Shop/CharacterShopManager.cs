/*
 * Shows the selected character as a child of this transform. Start waits until the store singleton
 * and the character-change event exist, applies the current character once and then follows every
 * change. Each change destroys the existing children. A name containing the default marker enables
 * the default renderer. Any other name loads a prefab of that name from the Resources folder
 * "_Characters" and parents an instance here at unit scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalroDor.Shop
{
    public class CharacterShopManager : MonoBehaviour
    {
        public MeshRenderer defaultRenderer;
        IEnumerator Start()
        {
            while (StoreManager.instance == null || ListenerManager.onUpdateCurrentCharacter == null){
                yield return null;
            }
            OnCharacterChange(StoreManager.instance.CurrentCharacter);
            ListenerManager.onUpdateCurrentCharacter.AddListener(OnCharacterChange);    
        }
        private void OnDestroy()
        {
            ListenerManager.onUpdateCurrentCharacter.RemoveListener(OnCharacterChange);

        }
        [ContextMenu("Do Something")]
        void DOIT()
        {
        }
        public void OnCharacterChange(string _name)
        {
            foreach (Transform item in this.transform)
            {
                Destroy(item.gameObject);
            }
            if (_name.Contains("00 - Character"))
            {
                defaultRenderer.enabled = true;
                return;
            }
            else
            {
                defaultRenderer.enabled = false;
            }
            
            // If the resource is missing or instantiation fails, the default character is applied
            // instead. The recursion then stops at the default-name branch.
            Object prefab = Resources.Load("_Characters/" + _name);
            if (prefab == null)
            {
                OnCharacterChange("00 - Character");
                return;
            }
	        GameObject character = Instantiate(prefab as GameObject);
            if (character == null)
            {
                OnCharacterChange("00 - Character");
                return;
            }
	        Transform trans = character.transform;
	        trans.parent = this.transform;
	        trans.localScale = Vector3.one;
	        character.SetActive(true);
        }
    }
}
