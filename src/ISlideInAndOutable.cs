using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// A lobby panel that LobbyUIManager.SetTweenVisible slides gap units from homePosition along
    /// slideType. OnSlideComplete must clear isMoving, or later slides are ignored.
    /// </summary>
    public interface ISlideInAndOutable
    {
        Transform targetTransform { get; }
        SlideType slideType { get; }
        Vector3 homePosition { get; }
        int gap { get; }
        bool isVisible { get; set; }
        bool isMoving { get; set; }

        // Called before every slide, in and out, so the panel is active while it moves.
        void Show();
        void OnSlideStart();
        void OnSlideComplete();
    }
}
