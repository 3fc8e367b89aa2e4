/*
 * Keeps the Permit flag that AudioTrigger reads. Trigger enter or stay, chosen by UseStay, grants
 * it; exit revokes it; an active laser on the same object blocks it; InversePermission flips the
 * result.
 */
using UnityEngine;

public class TriggerPermit : MonoBehaviour 
{
    public bool UseStay;

    [HideInInspector]
    public bool Permit;

    public bool InversePermission;
    private LaserScript _laser;

    private void Awake()
    {
        _laser = gameObject.GetComponent<LaserScript>();
    }

    private void Update()
    {
        // With a laser attached, Update sets Permit from the laser state alone every frame, so
        // values set by trigger callbacks last only until the next Update.
        if (_laser && _laser.IsActive) Permit = InversePermission;
        else if (_laser) Permit = !InversePermission;
    }

    private void OnTriggerEnter()
    {
        if (!UseStay) Permit = true;
        if (_laser) Permit = Permit && !_laser.IsActive;
        if (InversePermission) Permit = !Permit;
    }

    private void OnTriggerExit()
    {
        Permit = false;
        if (_laser) Permit = Permit && !_laser.IsActive;
        if (InversePermission) Permit = !Permit;
    }

    private void OnTriggerStay()
    {
        if (UseStay) Permit = true;
        if (_laser) Permit = Permit && !_laser.IsActive;
        if (InversePermission) Permit = !Permit;
    }


}
