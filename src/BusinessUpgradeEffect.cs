/*
 * Emits Emit particles whenever a business update reports a higher level than the one before; the
 * first update after start only records the level, since -1 marks it as unknown.
 */
using UnityEngine;

public class BusinessUpgradeEffect : BusinessUIComponent
{
    public int Emit;

    ParticleSystem m_particles = null;
    int m_previousLevel = -1;
    
    protected override void OnBusinessUpdate() 
    {
        if (m_previousLevel != -1 && Data.Level > m_previousLevel)
        {
            m_particles.Emit(Emit);
        }

        m_previousLevel = Data.Level;
    }


    protected override void OnStart()
    {
        m_previousLevel = -1;
        m_particles = GetComponent<ParticleSystem>();
    }
}
