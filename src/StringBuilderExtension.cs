using System.Text;

public static class StringBuilderExtension
{
	/// <summary>
	/// Appends the decimal digits of an integer without creating a string for it.
	/// </summary>
	public static StringBuilder Concat(this StringBuilder builder, int value)
	{
		if (value < 0)
		{
			builder.Append('-');
		}

		long number = System.Math.Abs((long)value);
		int start = builder.Length;

		do
		{
			builder.Insert(start, (char)('0' + (number % 10)));
			number /= 10;
		}
		while (number > 0);

		return builder;
	}
}
