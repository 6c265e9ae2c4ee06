/*
 * Lists check box styles; eUndefined and eDefaultCheckBox share value zero.
 */
namespace A
{
	internal enum CheckBoxStyle
	{
		eDefaultCheckBox = 0,
        eCheckBox,
        eRadioButton,
        eSwitchBox,
        eSlider,
        eUndefined = 0
	} // CheckBoxStyle
} // A
