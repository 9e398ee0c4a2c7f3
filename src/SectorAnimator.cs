/*
 * Rotates RotationRoot about Z between a visible and a hidden angle. Animate arms a staggered
 * start whose delay grows with the sector index. Update then counts down through the StartDelay
 * and Animating states, interpolating the euler angles, snapping to the final angle and firing
 * OnComplete. SetHidden jumps straight to either angle without animating, and OnEnable resets to
 * Idle.
 */
using UnityEngine;

public class SectorAnimator : MonoBehaviour
{
    public GameObject RotationRoot;
    public float AnimationTime;
    public float DelayBetweenSectors;
    public float VisibleAngle;
    public float HiddenAngle;

    public System.Action OnComplete;

    private enum AnimationState
    {
        Idle,
        StartDelay,
        Animating,
    }

    private AnimationState m_state;
    private float m_timer;
    private bool m_hideDirection;
    private bool m_reverseDirection;
    
    private Vector3 m_visibleEuler;
    private Vector3 m_hiddenEuler;
    
    private float m_visibleAngle;
    private float m_hiddenAngle;
    
    private void OnEnable()
    {
        m_state = AnimationState.Idle;
        m_timer = 0.0f;
    }
    
    void Update()
    {
        switch(m_state)
        {
            case AnimationState.Idle:
            {
                
                break;
            }
            
            case AnimationState.StartDelay:
            {
                m_timer -= Time.deltaTime;
                if(m_timer <= 0f)
                {
                    // Adds rather than assigns, so the time this frame overshot the delay is taken
                    // out of the animation time.
                    m_timer += AnimationTime;
                    
                    //switch to animating. 
                    m_state = AnimationState.Animating;
                }
                
                break;
                
            }
            
            case AnimationState.Animating:
            {
                m_timer -= Time.deltaTime;
                
                if(m_timer <= 0f)
                {
                    m_timer = 0;
                    m_state = AnimationState.Idle;
                    RotationRoot.transform.localEulerAngles = m_hideDirection ? m_hiddenEuler : m_visibleEuler;
                    
                    if(OnComplete != null)
                    {
                        OnComplete();
                        // Cleared after the call so that a later animation needs a new handler.
                        OnComplete = null;
                    }
                }
                else
                {
                    if(m_hideDirection)
                    {
                        // The timer counts down, so the ratio falls from 1 to 0 and the rotation
                        // moves from visible toward hidden.
                        RotationRoot.transform.localEulerAngles = Vector3.Lerp(m_hiddenEuler, m_visibleEuler, m_timer / AnimationTime);
                    }
                    else
                    {
                        // Showing starts from the negated hidden angle and ends at the visible
                        // one; for example, HiddenAngle 90 with no reverse starts at -90 degrees.
                        RotationRoot.transform.localEulerAngles = Vector3.Lerp(m_visibleEuler, -m_hiddenEuler, m_timer / AnimationTime);
                    }
                }
                
                break;
            }
        }
    }

    public void Animate(int index, bool hide, bool reverse)
    {
        m_state = AnimationState.StartDelay;
        // Stagger: with AnimationTime 0.5 and DelayBetweenSectors 0.1, index 2 waits 1.2 seconds,
        // so its animation starts after two earlier slots, each of which is an animation plus a
        // gap.
        m_timer = index * (AnimationTime + DelayBetweenSectors);
        m_hideDirection = hide;
        
        m_reverseDirection = reverse;
        m_visibleAngle = VisibleAngle;
        m_hiddenAngle = m_reverseDirection ? -HiddenAngle : HiddenAngle;
        
        m_visibleEuler = new Vector3(0f, 0f, m_visibleAngle);
        m_hiddenEuler = new Vector3(0f, 0f, m_hiddenAngle);
    }

    public void SetHidden(bool hidden, bool reverse)
    {
        m_visibleAngle = VisibleAngle;
        m_hiddenAngle = reverse ? -HiddenAngle : HiddenAngle;
        
        if(hidden)
        {
            RotationRoot.transform.localRotation = Quaternion.Euler(0f, 0f, m_hiddenAngle);
        }
        else
        {
            RotationRoot.transform.localRotation = Quaternion.Euler(0f, 0f, m_visibleAngle);
        }
    }
}
