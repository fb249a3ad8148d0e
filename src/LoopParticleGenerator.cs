/*
 * Holds inspector settings: unit infos and size levels for the red, green and blue circles, two
 * probabilities limited to 0–1, and four circle info objects. Start is empty, so nothing here
 * runs.
 */
using UnityEngine;
using System;

public class LoopParticleGenerator : MonoBehaviour
{
    private RedMagicCircle redMagicCircle;

    private GreenMagicCircle greenMagicCircle;

    private BlueMagicCircle blueMagicCircle;
    
    [Range(0f, 1f)]
    public float fireProvability;
    [Range(0f, 1f)]
    public float bootProvability;

    public int RedSizeLevel;
    
    public int GreenSizeLevel;
    
    public int BlueSizeLevel;

    public UnitInfo RedUnitInfo;
    
    public UnitInfo GreenUnitInfo;
    
    public UnitInfo BlueUnitInfo;

	public BlueMagicCircleInfo LoopM;

	public TeleportParticleInfo TeleM;

	public GreenMagicCircleInfo UpM;

	public RedMagicCircleInfo DownM;
    
    void Start () {

    }

}
