namespace ImageGear.Processing.ImageClean
{
	internal static class MemFuncs
	{
		public static void Fill<T>(T[] array, T value)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = value;
			}
		}
	}
}
