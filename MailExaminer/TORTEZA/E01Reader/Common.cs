/*
 * Declares an empty class in the E01Reader namespace, with no members.
 */
using System.Security.Cryptography;
using TORTEZA;

namespace TORTEZA.E01Reader
{
	class Common
	{
	}
}
