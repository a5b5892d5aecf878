using System;

namespace DataAccess.CommonBinding.Extensions
{
	public static class BindingExtensions
	{
		/// <summary>
		/// Source is null or empty
		/// </summary>
		/// <param name="source">Source to check</param>
		/// <returns>True if source is null or empty</returns>
		public static bool Nothing(this string source)
		{
			// Exists is the exact complement; whitespace-only strings count as existing.
			return string.IsNullOrEmpty(source);
		}

		/// <summary>
		/// Source exists and isn't empty.
		/// </summary>
		/// <param name="source">Source to check</param>
		/// <returns>True if source existes and isn't empty</returns>
		public static bool Exists(this string source)
		{
			return !string.IsNullOrEmpty(source);
		}

		/// <summary>
		/// Get Value for specified source (like A1AH30CPP001.In.AI_01.EUValue)
		/// </summary>
		/// <param name="source">Source of the variable to get</param>
		/// <returns>Value stored in binding or null</returns>
		public static IComparable GetValue(this string source)
		{
			TagBinding tagBinding = source.GetBinding();
			// A missing binding returns null here, so callers cannot tell an unknown source from a
			// binding whose Value is null.
			if (tagBinding != null)
			{
				return tagBinding.Value;
			}

			return null;
		}

		/// <summary>
		/// Get TagBinding or null
		/// </summary>
		/// <param name="source">Source for name search</param>
		public static TagBinding GetBinding(this string source)
		{
			return TagBindingFactory.Get(source);
		}


	}
}
