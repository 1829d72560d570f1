/// <summary>
/// Nine clinic check kinds, numbered 0 to 8 in the order listed.
/// </summary>
public enum PlayCheckItemType
{
	Clinic_HeartBeatCheck,
	Clinic_MagnifierCheck,
	Clinic_MedicineCheck,
	Clinic_PlateCheck,
	Clinic_ScarCheck,
	Clinic_SpliceCheck,
	Clinic_SyringesCheck,
	Clinic_ThermometerCheck,
	Clinic_ThornCheck
}
