/*
 * Sets up a tutorial cutscene. It sends the pre-wave monsters, calmed into farm creatures, to
 * matching target points, teleports the player, sets the widget fade and starts the music.
 * FadeOutStart waits 2 seconds, stops the flicker coroutine if one is stored, and fades flickImage
 * from its current color to black. EndScene stops that fade and restores the color saved in
 * OnStart. Flicking loops the image's alpha along flickCurve until it is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using PrilaVan;
using System.Collections;

namespace Tutorial
{
    public class Scene8 : AbstractCutscene
    {
        [SerializeField]
        private Transform m_PlayerPosition;
        [SerializeField]
        private Transform taskPreWave;
        [SerializeField]
        private Transform monsterTargetParent;

        [SerializeField]
        private Image flickImage;
        [SerializeField]
        private AnimationCurve flickCurve;
        [SerializeField]
        private AudioClip m_AudioClip;

        private Coroutine flicking;
        private Coroutine fadeOut;

        private Color flickImageClr;

        protected override void OnStart()
        {
            InitMonsters();
            // Saved before any fade runs, so EndScene can put the original color back.
            flickImageClr = flickImage.color;

            PlayerHelper.TeleportForCutscene(m_PlayerPosition);

            m_WidgetColor = new Color(0, 0, 0, 1);
            m_SpeedWidget = 0.5f;

            MusicController.Play(m_AudioClip, false, false);
        }

        IEnumerator Flicking()
        {
            float speed = 0.6f;
            // timer starts at 0.5 and wraps from 1 to 0, so the alpha cycles through the curve
            // once every 1 / 0.6 ≈ 1.67 units of TimeManager time.
            float timer = 0.5f;
            Color clr = flickImage.color;
            while (true)
            {
                timer += TimeManager.TimeDeltaTime * speed;
                if (timer >= 1)
                    timer = 0;

                clr.a = (flickCurve.Evaluate(timer));
                flickImage.color = clr;
                yield return null;
            }
        }

        public void FadeOutStart()
        {
            fadeOut = StartCoroutine(FadeOut());
        }

        IEnumerator FadeOut()
        {
            yield return new WaitForSeconds(2.0f);
            if(flicking != null)
            {
                StopCoroutine(flicking);
            }
            // At speed 1 the fade to opaque black takes one unit of TimeManager time. The lerp
            // starts from whatever color the flicker left.
            float timer = 0;
            float speed = 1;
            Color clr1 = flickImage.color;
            Color clr2 = Color.black;

            do
            {
                timer += TimeManager.TimeDeltaTime * speed;
                if (timer >= 1)
                    timer = 1;
                flickImage.color = Color.Lerp(clr1, clr2, timer);
                yield return null;
            }
            while (timer < 1);
        }

        private void InitMonsters()
        {
            // Child i of taskPreWave is paired with child i of monsterTargetParent, so the target
            // parent needs at least as many children. Each mover sits on the first child of its
            // pre-wave entry.
            int count = taskPreWave.childCount;
            int i;
            for(i = 0; i < count; i++)
            {
                McLifeMover move = taskPreWave.GetChild(i).GetChild(0).GetComponent<McLifeMover>();
                move.MoveToPos(monsterTargetParent.GetChild(i).position);
                move.AgrOnPlayer = false;
                move.GetComponent<McLifeInfo>().farmlifeform = true;
            }
        }

        public void EndScene()
        {
            // Stops a running fade before restoring the color, so the fade cannot overwrite the
            // restore on later frames.
            if(fadeOut != null)
            {
                StopCoroutine(fadeOut);
            }
            flickImage.color = flickImageClr;
        }
    }
}
