/*
 * Pause menu that owns a set of IPanelElementUI children and pauses the game while any of them is
 * shown. Init runs once: it finds all child elements (inactive ones too), numbers them in the
 * order found and subscribes to their OnActive. Each show or hide then goes to ShowPausePanel.
 * That method hides the previous element and stacks it if its Priority is 0 or more, then toggles
 * the panel and GameController.Pause and raises Activity. When the current element closes, it
 * brings back the stacked one.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIPausePanel : MonoSingleton<UIPausePanel>
{
    public UIGemsPanel GemsPanel;
    public UIShopAndHouse ShopAndHouse;

    private Inner activation;

    public event Action<int,bool> Activity;

    public void ActiveGemsPanel()
    {
        if(GemsPanel) GemsPanel.Active(true);
    }

    public int GetActiveElement { get { return activation.GetActiveElement; } }

    public void ActivePanelByID(int id,bool status)
    {
        activation.ActivePanelByID(id, status);
    }

    protected override void OnAwake()
    {
        activation = new Inner(gameObject, (id, IsEnable) =>
        {
            if (Activity != null) Activity(id, IsEnable);
        });
        // A gems-priced item the player can't afford opens the gems panel.
        if (ShopAndHouse) ShopAndHouse.ActiveGemsPanel += ActiveGemsPanel;
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        activation.Init();
    }

    class Inner
    {
        public Inner(GameObject go,Action<int,bool> _activity)
        {
            gameObject = go;
            activity = _activity;
        }

        private Action<int,bool> activity;
        private GameObject gameObject;
        private IPanelElementUI[] Elements;
        private bool isActive;

        private bool isInit;

        private bool IsEnable = false;

        private Stack stack = new Stack();

        private int activeElement = -1;

        private void ShowPausePanel(int id, bool state)
        {
            // Opening a different element while one is shown hides the old one; a non-negative
            // Priority pushes it so it can return later.
            if (activeElement != id && activeElement > -1 && state && activeElement < Elements.Length)
            {
                if (Elements[activeElement].Priority >= 0)
                {
                    stack.Push(activeElement);
                }
                Elements[activeElement].Active(false);
            }

            var next = -1;
            activeElement = state ? id : -1;

            // On close, the previous element is popped unless the top is the one closing. For
            // example, open 2 and then 5: closing 5 pops 2 and reopens it.
            if (stack.Count > 0 && (int)stack.Peek() != id && !state) next = (int)stack.Pop();

            // Stops here if the overall shown state has not changed.
            if (IsEnable == state) return;
            IsEnable = state;

            if (gameObject.activeSelf != state) gameObject.SetActive(state);
            GameController.Pause(state);

            if (activity != null) activity(id, IsEnable);

            if (next > -1 && next < Elements.Length) Elements[next].Active(true);
        }

        public int GetActiveElement { get { return activeElement; } }

        public void ActivePanelByID(int id, bool status)
        {
            if (!isInit) Init();

            if (id != -1 && id < Elements.Length) Elements[id].Active(status);
        }

        private void Active(bool state)
        {
            if (isActive == state) return;
            isActive = state;

            if (isActive) { for (int i = 0; i < Elements.Length; i++) Elements[i].OnActive += ShowPausePanel; }
            else { for (int i = 0; i < Elements.Length; i++) Elements[i].OnActive -= ShowPausePanel; }
        }

        public void Init()
        {
            if (isInit) return;
            isInit = true;

            // Switching the panel on and off once lets its active children run Awake, and leaves
            // it hidden before the elements are collected.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
            
            Elements = gameObject.GetComponentsInChildren<IPanelElementUI>(true);

            for (int i = 0; i < Elements.Length; i++)
            {
                // Each element's index becomes its ID, so ActivePanelByID(i) targets the i-th
                // child found.
                Elements[i].SetPanelElement(i, false);
            }

            Active(true);
        }
    }
}
