/*
 * Carries a shooter and its target for a shoot event; the damage is computed on demand from the
 * shooter's AP, converted to float.
 */
using System;

public class ShootEventArgs : EventArgs
{
    IUnitShooter shooter;
    IUnitShootee shootee;
    public ShootEventArgs(IUnitShooter shooter, IUnitShootee shootee)
    {
        this.shooter = shooter;
        this.shootee = shootee;
    }

    public IUnitShooter GetShooter()
    {
        return shooter;
    }
    public IUnitShootee GetShootee()
    {
        return shootee;
    }
    
    public float GetDamage()
    {
        return (float)shooter.GetAP();
    }
}
