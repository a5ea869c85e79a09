using System;

/// <summary>
/// UniWebView edge insets.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets {

	/// <summary>
	/// The top distance.
	/// </summary>
	public int top;

	/// <summary>
	/// The left distance.
	/// </summary>
	public int left;

	/// <summary>
	/// The bottom distance.
	/// </summary>
	public int bottom;

	/// <summary>
	/// The right distance.
	/// </summary>
	public int right;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewEdgeInsets"/> class.
	/// </summary>
	/// <param name='aTop'>
	/// The top distance.
	/// </param>
	/// <param name='aLeft'>
	/// The left distance.
	/// </param>
	/// <param name='aBottom'>
	/// The bottom distance.
	/// </param>
	/// <param name='aRight'>
	/// The right distance.
	/// </param>
	public UniWebViewEdgeInsets (int aTop, int aLeft, int aBottom, int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	
	/// <summary>
	/// Compare the specified inset1 and inset2.
	/// </summary>
	/// <param name='inset1'>
	/// Inset1.
	/// </param>
	/// <param name='inset2'>
	/// Inset2.
	/// </param>
	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		// Two null operands are equal; a single null operand gives false.
		if (object.ReferenceEquals(inset1, null)) {
			return object.ReferenceEquals(inset2, null);
		}
		return inset1.Equals(inset2);
	}
	
	/// <summary>
	/// Check if the specified inset1 and inset2 is not equal.
	/// </summary>
	/// <param name='inset1'>
	/// Inset1.
	/// </param>
	/// <param name='inset2'>
	/// Inset2.
	/// </param>
	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return !(inset1 == inset2);
	}
	
	/// <summary>
	/// Returns a hash code.
	/// </summary>
	/// <returns>
	/// The hash code.
	/// </returns>
	public override int GetHashCode () {
		// Equal insets hash alike, but (1,2,3,4) and (4,3,2,1) both sum to 10, so Equals alone
		// decides equality. The sum wraps on overflow.
		return (top+left+bottom+right).GetHashCode();
	}
	
	/// <summary>
	/// Check whether the specified <see cref="object"/> is equal to the current <see cref="UniWebViewEdgeInsets"/>.
	/// </summary>
	/// <param name='obj'>
	/// The <see cref="object"/> to compare with the current <see cref="UniWebViewEdgeInsets"/>.
	/// </param>
	/// <returns>
	/// <c>true</c> if the specified <see cref="object"/> is equal to the current
	/// <see cref="UniWebViewEdgeInsets"/>; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object obj) {
		// Requires an exact type match, so a subclass instance never equals a base instance.
		if (obj == null || this.GetType() != obj.GetType()) {
			return false;
		} else {
			UniWebViewEdgeInsets o = (UniWebViewEdgeInsets)obj;
			return this.top == o.top && this.left == o.left && this.bottom == o.bottom && this.right == o.right;
		}
	}
}
