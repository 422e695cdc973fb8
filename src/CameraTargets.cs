/*
 * A serializable group of camera anchor transforms that can be set in the Inspector as one field.
 * It has no behaviour of its own.
 */
using UnityEngine;
using System;

/// <summary>
/// Хранение информации о камерах
/// </summary>
[Serializable]
public class CameraTargets
{
    public Transform StandardCamera;
    public Transform SideCamera;
	public Transform ShoulderCamera;
	public Transform UfoCamera;
	public Transform LowerCamera;
	public Transform MenuMaleCamera; //для меню
	public Transform MenuFemaleCamera; //для меню
	public Transform MenuHeroCamera; //для меню
	public Transform HeightStandardCamera;
}
