using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum Measurement
	{
		Centimeters = 0,
		Decimeters = 1,
		Dekameters = 2,
		Feet = 3,
		Inches = 4,
		Kilometers = 5,
		Meters = 6,
		Micrometers = 7,
		Miles = 8,
		Millimeters = 9,
		Pixels = 10,
		Points = 11,
		Twips = 12,
		Yards = 13
	}
}
