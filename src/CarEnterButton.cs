/*
 * Switches its Image between OutCar (state true) and InCar sprites, falling back to its own Image
 * when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarEnterButton : MonoBehaviour
{

    [SerializeField]
    private Image thisImg;
    public Sprite InCar, OutCar;

    public void SetSprite(bool state)
    {
        thisImg.sprite = state ? OutCar : InCar;
    }

    public void Active(bool state)
    {
        if (gameObject != null)
            gameObject.SetActive( state );
    }

    void Awake()
    {
        if (thisImg == null)
        {
            thisImg = this.GetComponent<Image>();
        }
    }
}
