/*
 * Handles the hook touching something during its outward swing. Objects that carry a
 * ScenesItemEffect get that effect instead of being caught. Any other Pickable is dropped from its
 * siblings' effect lists, plays a sound chosen by type and score, and is handed to PlayerHook as
 * the caught object, which ends the swing.
 */
using UnityEngine;

public class HookTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Contacts made while the hook is already pulling back are ignored.
        if (PlayerHook.Instance.isCatchBack)
        {
            return;
        }

        Pickable pickable = other.GetComponent<Pickable>();

        if (pickable == null)
        {
            DortanorLog.Error(other.gameObject.name + "没有pickable脚本");
            return;
        }

        // With isIgnoreTrash set, only 不可穿透道具 and 宝物 items can be hit; every other type passes
        // through.
        if (PlayerHook.Instance.isIgnoreTrash)
        {
            if (pickable._pickableData._type != PickableType.不可穿透道具 && pickable._pickableData._type != PickableType.宝物)
            {
                return;
            }
        }


        ScenesItemEffect script = other.GetComponent<ScenesItemEffect>();

        if (script != null)
        {
            script.setEffect();
        }
        else
        {
            if (PlayerHook.Instance != null && (!PlayerHook.Instance.isCatchBack))
            {

                // The caught object is removed from every ScenesItemEffect under the same parent,
                // so those effects no longer act on it.
                ScenesItemEffect[] sies = other.transform.parent.GetComponentsInChildren<ScenesItemEffect>();

                foreach (ScenesItemEffect sie in sies)
                {
                    sie.RemoveItemFromList(other.gameObject);
                }

                if (pickable._pickableData._type == PickableType.宝物)
                {
                    // Treasures scoring 200 or more get a different catch sound from cheaper ones.
                    if (pickable._pickableData._scoreFinal >= 200)
                    {
                        AudioController.Instance.Play(AudioController.AudioType.yx_gzdbz);
                    }
                    else
                    {
                        AudioController.Instance.Play(AudioController.AudioType.yx_wpgz);
                    }
                }
                else if (pickable._pickableData._type == PickableType.垃圾)
                {
                    AudioController.Instance.Play(AudioController.AudioType.yx_laji);
                }

                // Restores full opacity and white tint before the object is carried back.
                other.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                // The caught object must be recorded before CatchEnd(true) starts the pull back.
                PlayerHook.Instance.SetCatchBackData(other.gameObject);
                PlayerHook.Instance.CatchEnd(true);
            }
        }

    }

}
